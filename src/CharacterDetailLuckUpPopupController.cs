/*
 * Fills the luck-up popup with the before and after luck values and a localized medal line built
 * from the same key as the max-luck toast.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

public class CharacterDetailLuckUpPopupController : MonoBehaviour
{
	[SerializeField] private UILabel beforeLuckLabel;
	[SerializeField] private UILabel afterLuckLabel;
	[SerializeField] private UILabel medalLabel;

	public void Setup(int beforeLuck, int afterLuck, int medal)
	{
		beforeLuckLabel.text = beforeLuck.ToString();
		afterLuckLabel.text = afterLuck.ToString();
		medalLabel.text = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.RankupLuckMedal, medal);
	}
}
