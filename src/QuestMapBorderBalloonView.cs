/*
 * Fills a balloon for a quest stage border with a message chosen by its present type and a
 * thumbnail of the border's character, job and rarity.
 */
using Peldaria;
using UnityEngine;

using Jalvezo.Common;

public class QuestMapBorderBalloonView : MonoBehaviour {

	[SerializeField] private UIWidget bg;
	[SerializeField] private UILabel message;

	[SerializeField] private GameObject thumbnailContainer;

	public void Initialize(QuestStageBorder border) {

		// give_item shows the level-max message, while give_evolve_item and every other type share
		// the get message.
		switch (border.PresentType) {
		case TriggerPresentType.give_item:
			message.text = Localizer.Translate (DictionaryKeys.QuestPrior.BorderLvMaxMessage);
			break;
		case TriggerPresentType.give_evolve_item:
		default:
			message.text = Localizer.Translate (DictionaryKeys.QuestPrior.BorderGetMessage);
			break;
		}
		CreateCharacterThumbnail (border.CharaMasterId, border.JobMasterId, border.JobRarity);
	}

	void CreateCharacterThumbnail(int charaMasterId, int jobMasterId, int rarity) {
		// The thumbnail's depth is one above the background's so it draws on top.
		SimpleCharacterThumbnailController.Create (charaMasterId, jobMasterId, 
			false, ItemThumbnailBase.ThumbnailType.Middle, 
			thumbnailContainer, bg.depth + 1).SetRarity (rarity);
	}
}
