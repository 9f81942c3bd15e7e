/*
 * Shows one accessory in the equip list: a thumbnail plus an equip icon visible only when the
 * accessory is marked IsEquip. Init stores the view and hides the item. SetStatus fills the item
 * in, and a thumbnail click hands the stored accessory to the view.
 */
using UnityEngine;

public class AccessoryEquipListItemController : MonoBehaviour
{
	[SerializeField, ObjectLabel("サムネイルの制御コンポーネント", typeof(AccessoryThumbnailController))]
	AccessoryThumbnailController thumbnailController;

	BaseAccessoryListController.AccessoryDetail accessory;

	[ObjectLabel("装備アイコン", typeof(GameObject))]
	[SerializeField] GameObject equipIcon;

	AccessoryEquipView view;

	public BaseAccessoryListController.AccessoryDetail Accessory => accessory;

	public void OnClickThumbnail()
	{
		this.view.OnClickListItem(accessory);
	}
	
	public void Init(AccessoryEquipView view)
	{
		this.view = view;
		// HIDE
		this.gameObject.SetActive(false);
	}

	public void SetStatus(BaseAccessoryListController.AccessoryDetail accessory)
	{
		this.accessory = accessory;

		SetThumbnail();
		SetView();
	}

	void SetThumbnail()
	{
		thumbnailController.SetData(accessory.Accessory);
	}
	
	void SetView()
	{
		// The icon mirrors IsEquip every time, so a reused item drops an old icon.
		if(this.accessory.IsEquip)
		{
			this.equipIcon.SetActive(true);
		}
		else
		{
			this.equipIcon.SetActive(false);
		}
	}

}
