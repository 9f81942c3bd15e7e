/*
 * Pairs an owned item with its master data and a selected count for the sale list, and turns that
 * selection into an id/amount dictionary for a request.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

/// <summary>
/// アイテム売却情報、ItemMaster
/// </summary>
public class ItemCell {
	public PersonItem Item { get; private set; }
	public ItemMaster Master { get; private set; }
	public int SelectedCount { get; set; }
	public bool IsChecked { get { return SelectedCount > 0; } }

	public ItemCell( PersonItem item, int selectedCount ) {
		Item = item;
		Master = Item.MasterData;
		SelectedCount = selectedCount;
	}

	/// <summary>
	/// Takes the master explicitly instead of reading Item.MasterData.
	/// </summary>
	public ItemCell( PersonItem item, ItemMaster master, int selectedCount ) {
		Item = item;
		Master = master;
		SelectedCount = selectedCount;
	}

	public Dictionary <string, int> Serialize( ) {
		return new Dictionary <string, int>{
			{ "item_m_id", Master.id },
			{ "amount", SelectedCount }
		};
	}
}
