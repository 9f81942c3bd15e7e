/*
 * Special-area row loaded from its prefab, which copies its background image and id from the area
 * master and then fills in the campaign rate label and the name.
 */
using Peldaria;
using UnityEngine;

public class OfferSpAreaRowView : OfferAreaRowView {
	const string PrefabPath = "Default/Prefabs/UI/QuestMap/OfferSpAreaRowView";
	[SerializeField] private UILabel campaignRateLabel;

	public static OfferSpAreaRowView Spawn() {
		return Jalvezo.Utils.Unity
			.LoadPrefab (PrefabPath)
			.GetComponent<OfferSpAreaRowView> ();
	}

	public void UpdateView(PersonSpecialQuestArea spArea, DifficultyCode difficulty) {
		
		BgName = spArea.master.image;
		areaId = spArea.master.id;
		this.difficulty = difficulty;

		UpdateCampaignRate  (spArea.active_campaign);
		UpdateView ();
	}

	/// <summary>
	/// With no campaign the label is hidden; a coin or experience campaign shows its rate through a
	/// localized message, and any other type sets the label text to empty.
	/// </summary>
	void UpdateCampaignRate(SpecialCampaignMaster master) {
		if (master == null) {
			campaignRateLabel.gameObject.SetActive (false);
			return;
		}

		var sendMessage = string.Empty;

		switch (master.CampaignType) {
		case SpecialCampaignMaster.RateType.Coin:
			sendMessage = Localizer.Translate (Jalvezo.Common.DictionaryKeys.QuestPrior.GainCoin, master.Rate);
			break;
		case SpecialCampaignMaster.RateType.Exp:
			sendMessage = Localizer.Translate (Jalvezo.Common.DictionaryKeys.QuestPrior.GainExp, master.Rate);
			break;
		default:
			break;
		}

		campaignRateLabel.text = sendMessage;

	}
}
