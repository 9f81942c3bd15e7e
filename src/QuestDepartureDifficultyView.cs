/*
 * Shows the stage difficulty as one of three sprites plus a localized name.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// クエスト出発前の難易度表示
/// </summary>
public class QuestDepartureDifficultyView : MonoBehaviour
{
	[SerializeField] UISprite normal;
	[SerializeField] UISprite hard;
	[SerializeField] UISprite veryHard;
	[SerializeField] UILabel difficultyLabel;
	

	public void Initialize(DifficultyCode difficulty)
	{
		UpdateView(difficulty);
	}

	private void UpdateView(DifficultyCode difficulty)
	{
		// At most one sprite is active; for none, or any other code, all three are hidden.
		normal.gameObject.SetActive(difficulty == DifficultyCode.normal);
		hard.gameObject.SetActive(difficulty == DifficultyCode.hard);
		veryHard.gameObject.SetActive(difficulty == DifficultyCode.veryhard);
		
		// The name table is indexed by the enum's integer value; none bypasses the table and
		// clears the label.
		if (difficulty == DifficultyCode.none)
			difficultyLabel.text = string.Empty;
		else
			difficultyLabel.text = Localizer.Translate(DictionaryKeys.QuestPrior.DifficultyNameByCode[(int)difficulty]);
	}
}
