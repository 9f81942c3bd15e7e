/*
 * Fills an accessory status panel from master data with the name, effect description and rarity,
 * repositions the grid, and shows the multi icon only for multiplay-only accessories.
 */
using UnityEngine;
using Peldaria;

public class AccessoryGachaStatusView : MonoBehaviour {
	[SerializeField] RarityViewController rarityView;
	[SerializeField] UILabel nameLabel;
	[SerializeField] UILabel effectMessageLabel;
	[SerializeField] GameObject isMultiIcon;
	[SerializeField] UIGrid grid;


	#region PublicMethod
	public void UpdateDisplay(AccessoryMaster master) {
		nameLabel.text = master.Name;
		effectMessageLabel.text = master.EffectDescription;
		rarityView.SetRarity(master.rarity);
		grid.Reposition();
		isMultiIcon.SetActive(master.multiplay_only);
	}
	#endregion
}
