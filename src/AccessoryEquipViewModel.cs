/*
 * Holds the equip screen's bindable state: the current page of list items, an equipped accessory,
 * and the sort and filter types. Both types start as None until the scene sets them.
 */
using System;
using System.Linq.Expressions;
using Jackpot;
using Jalvezo.Common;

public class AccessoryEquipViewModel
{

	public AccessoryEquipViewModel()
	{
		this.ListItems = new BindableList<BaseAccessoryListController.AccessoryDetail>();
		this.EquipAccessory = new BindableObject<Peldaria.PersonAccessory>();
		this.CurrentSortType = new BindableObject<AccessorySortUtil.Type>(AccessorySortUtil.Type.None);
		this.CurrentWhereType = new BindableObject<AccessoryWhereUtil.Type>(AccessoryWhereUtil.Type.None);
	}

	public BindableList<BaseAccessoryListController.AccessoryDetail> ListItems { get; private set; }

	public BindableObject<Peldaria.PersonAccessory> EquipAccessory { get; private set; }

	public BindableObject<AccessorySortUtil.Type> CurrentSortType { get; private set; }

	public BindableObject<AccessoryWhereUtil.Type> CurrentWhereType { get; private set; }
}
