/*
 * Holds the item box logic over an ItemBoxViewModel. Cells keeps every owned item with its
 * selected sale count, and VisibleCells is rebuilt from it using the current where and sort types;
 * views listen to both lists. Selling applies the server's result to the user's coin and items and
 * rebuilds the cells, which resets every selection to zero.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jackpot;
using Jalvezo.Common;

public class ItemBoxCommand {

    private static readonly ItemBoxSortUtil.Type DefaultSortType = ItemBoxSortUtil.Type.Newest;
    private static readonly ItemBoxWhereUtil.Type DefaultWhereType = ItemBoxWhereUtil.Type.All;

    public ItemBoxViewModel boxVM;

    public ItemBoxCommand(ItemBoxViewModel boxVM) {
        this.boxVM = boxVM;
    }

    public void InitItems(IEnumerable<PersonItem> items) {
        boxVM.Cells.Edit(CreateCells(items));
        // Calls the private overload directly, so the default filter and sort apply even when the
        // view model already holds those values.
        UpdateSortType(boxVM.Cells, DefaultWhereType, DefaultSortType);
    }

    /// <summary>
    /// ソートタイプの更新
    /// </summary>
    /// <param name="whereType"></param>
    /// <param name="sortType"></param>
    public void UpdateSortType(ItemBoxWhereUtil.Type whereType, ItemBoxSortUtil.Type sortType) {

        // Nothing is rebuilt when neither type changed, so closing the sort dialog without changes
        // leaves the list as it is.
        if(boxVM.CurrentWhereType.Value == whereType && boxVM.CurrentSortType.Value == sortType) {
            return;
        }

        UpdateSortType(boxVM.Cells, whereType, sortType);
    }

    /// <summary>
    /// 特定アイテムのカウント(販売用)の更新
    /// </summary>
    /// <param name="updateSalingItem"></param>
    public void UpdateCells(ItemCell updateSalingItem) {
        // Every cell with a matching master id receives the count, and the list's update event
        // lets the grid refresh the matching cell views.
        boxVM.Cells.Update(
            cell => cell.Master.id == updateSalingItem.Master.id,
            cell => cell.SelectedCount = updateSalingItem.SelectedCount
            );
    }

    /// <summary>
    /// 全アイテムの選択解除
    /// </summary>
    public void UnselectItemAll() {
        boxVM.Cells.UpdateAll(cell => cell.SelectedCount = 0);
    }


    public void RequestSell(System.Action<System.Action> callback) {
        // Only cells with a positive count are serialized, and the whole list is sent as one JSON
        // string under target_items.
        var param =
            boxVM.Cells
                .Where(cell => cell.SelectedCount > 0)
                .Select(cell => new ItemAmount(cell.Master.id, cell.SelectedCount).Serialize())
                .ToList();

        var arg = new Dictionary<string, object>() {
            { "target_items", MiniJSON.Json.Serialize(param) }
        };

        ApiRequest.Call<ItemSellResponse>(arg, dict => {
            var response = new ItemSellResponse(dict);
            // The sale price is the coin difference, read before the stored coin is overwritten;
            // for example, 1200 after the sale minus 1000 before gives 200.
            var sellPrice = response.current_coin - User.Instance.PersonInfo.coin;
            User.Instance.PersonInfo.coin = response.current_coin;
            var sellCount = 0;
            // Cells with no selection subtract and add 0, so their items stay unchanged; an item
            // sold in full is removed rather than left at zero.
            foreach(var cell in boxVM.Cells) {
                var personItem = User.Instance.Items.Find(item => item.MasterData.id == cell.Master.id);
                if(personItem.amount == cell.SelectedCount) {
                    User.Instance.Items.Remove(personItem);
                }
                else {
                    personItem.amount -= cell.SelectedCount;
                }
                sellCount += cell.SelectedCount;
            }
            SetItems(User.Instance.Items);
            // The caller receives the toast action and decides when to show it.
            callback(() => {
                Toast.Open("Default/Prefabs/UI/Common/SelledToast", t => t.GetComponent<SelledToastView>().Initialize(sellPrice, sellCount, SelledToastView.SelledType.ITEM));
            });
        });
    }

    #region pvt

    private void UpdateSortType(IEnumerable<ItemCell> cells, ItemBoxWhereUtil.Type whereType, ItemBoxSortUtil.Type sortType) {
        // Both values are set before SortAndWhereItems reads them back from the view model.
        boxVM.CurrentSortType.Value = sortType;
        boxVM.CurrentWhereType.Value = whereType;

        SortAndWhereItems(cells);
    }

    private void SortAndWhereItems(IEnumerable<ItemCell> cells) {
        var predicate = ItemBoxWhereUtil.PredicateDict[boxVM.CurrentWhereType.Value];
        var keySelector = ItemBoxSortUtil.KeySelectorDict[boxVM.CurrentSortType.Value];

        var sequence = cells
            .Where(cell => predicate(cell.Item))
            .OrderByDescending(cell => keySelector(cell.Item));

        boxVM.VisibleCells.Edit(sequence);
    }

    private void SetItems(IEnumerable<PersonItem> items) {
        boxVM.Cells.Edit(CreateCells(items));
        SortAndWhereItems(boxVM.Cells);
    }

    private IEnumerable<ItemCell> CreateCells(IEnumerable<PersonItem> items) {
        var cells = new List<ItemCell>();
        foreach(var item in items) {
            cells.Add(new ItemCell(item, 0));
        }
        return cells;
    }

    #endregion pvt
}
