/*
 * Shows one accessory in a gacha result list: runs base setup, calls EnableShowDetail and toggles
 * the new icon.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

public class AccessoryDetailGachaResultView : AccessoryDetailBaseController {
	[SerializeField]  GameObject isNewIcon;

	public void Init(PersonAccessory accessory, bool isNew = false) {
		base.Init(accessory);
		controller.EnableShowDetail();
		isNewIcon.SetActive(isNew);
	}
}
