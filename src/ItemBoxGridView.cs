/*
 * Pages the item box cells, 25 per page. An edit of VisibleCells replaces the displayed list and
 * rebuilds the pager. An update of Cells only refreshes the count views of matching cells already
 * on screen.
 */
using System.Linq;
using Jackpot;
using UnityEngine;

public class ItemBoxGridView : BaseItemGridView
{
    protected override int MaxCellCountPerPage
    {
        get { return 25; }
    }

    public void Initialize(ItemBoxViewModel boxVM) {
        boxVM.VisibleCells.Bind(OnChangedItems);     
        boxVM.Cells.Bind(OnUpdatedItems);
        Initialize();
    }

    private void OnChangedItems(object sender, ListChangedEventArgs<ItemCell> e) {
        if(!e.KindIsAnyOf(ListChangedEventKind.Edit)) {
            return;
        }
        this.itemCells = sender as BindableList<ItemCell>;
        InitPager();
        TurnPage();
    }

    private void OnUpdatedItems(object sender, ListChangedEventArgs<ItemCell> e) {
        if (!e.KindIsAnyOf(ListChangedEventKind.Update)) {
            return;
        }

        var items = sender as BindableList<ItemCell>;
        // Indexes refer to Cells. A changed item with no cell view on the current page is skipped,
        // since cell views are matched by master id.
        foreach(var index in e.Indexes) {
            var itemState = items[index];
            var cellView = cellViews
                .Where(view => view.Cell != null)
                .FirstOrDefault(view => view.Cell.Master.id == itemState.Master.id);

            if(cellView != null) {
                cellView.UpdateCountView();
            }
        }
    }

    /// <summary>
    /// ViewPrefabの生成
    /// </summary>
    /// <returns></returns>
    protected override BaseItemCellView SpawnCellView() {
        return ItemBoxCellView.Spawn();
    }
}
