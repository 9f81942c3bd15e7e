using UnityEngine;
using Peldaria;
using Jalvezo.Common;

/// <summary>
/// The notice that a harder difficulty of the area has been unlocked.
/// </summary>
public class DifficultyRelease : MonoBehaviour
{
	[SerializeField]
	private UILabel messageLabel;

	/// <param name="difficulty">The unlocked difficulty (a DifficultyCode value).</param>
	public void Init(int difficulty, QuestAreaResponse questArea)
	{
		string key;
		if (!DictionaryKeys.QuestPrior.DifficultyNameByCode.TryGetValue(difficulty, out key))
			key = DictionaryKeys.QuestPrior.ModeNormal;
		messageLabel.text = DictionaryKeys.QuestPrior.DifficultyRelease.Translate(key.Translate());
	}
}
