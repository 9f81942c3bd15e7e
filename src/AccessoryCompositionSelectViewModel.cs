/*
 * Holds the bindable state for choosing accessories to combine: the entries shown in the list, the
 * chosen base and material entries, and the current sort and filter settings. Each wrapper is
 * created once in the constructor, and the setters are private, so views that bind to these
 * objects keep the same instances while only their values change.
 */
using UnityEngine;

using Jackpot;
using Jalvezo.Common;

/// <summary>
/// アクセサリ合成選択用のビューモデル
/// </summary>
public class AccessoryCompositionSelectViewModel
{
	public BindableList<BaseAccessoryListController.AccessoryDetail> ListItems { get; private set; }
	public BindableObject< BaseAccessoryListController.AccessoryDetail > BaseAccessory { get; private set; }
	public BindableObject< BaseAccessoryListController.AccessoryDetail > MaterialAccessory { get; private set; }
	public BindableObject< AccessorySortUtil.Type > CurrentSortType { get; private set; }
	public BindableObject< AccessoryWhereUtil.Type > CurrentWhereType { get; private set; }
	public AccessoryCompositionSelectViewModel()
	{
		this.ListItems = new BindableList<BaseAccessoryListController.AccessoryDetail>();
		this.BaseAccessory = new BindableObject<BaseAccessoryListController.AccessoryDetail>();
		this.MaterialAccessory = new BindableObject<BaseAccessoryListController.AccessoryDetail>();
		// Sort and filter start explicitly at their None value, unlike the base and material
		// entries, which are created with no initial value.
		this.CurrentSortType = new BindableObject< AccessorySortUtil.Type >(AccessorySortUtil.Type.None);
		this.CurrentWhereType = new BindableObject< AccessoryWhereUtil.Type >(AccessoryWhereUtil.Type.None);
	}
}
