/*
 * Connects the equip screen's buttons and page changes to the command. Init must run before any
 * click, since every handler calls the stored command.
 */
using UnityEngine;

public class AccessoryEquipView : MonoBehaviour
{
	[SerializeField, ObjectLabel("ページングの制御コンポーネント", typeof(ItemListPageController))]
	protected ItemListPageController pageController;
	
	AccessoryEquipCommand command;

	public void Init(AccessoryEquipCommand command)
	{
		this.command = command;
		this.pageController.SetPageChangeEvent(this.OnListSlide);
	}

	public void OnListSlide(int nextPageNum)
	{
		this.command.UpdateListItem(nextPageNum);
	}

	public void OnClickBack()
	{
		this.command.CloseEquip();
	}

	public void OnClickListItem(BaseAccessoryListController.AccessoryDetail accessory)
	{
		this.command.SelectAccessory(accessory);
	}

	public void OnClickRemove()
	{
		this.command.RemoveAccessory();
	}

	public void OnClickSort()
	{
		this.command.OpenSortDialog();
	}
}
