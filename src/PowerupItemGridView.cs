/*
 * Lays out material cells five to a page and keeps the cell views in step with the view model. An
 * edit rebuilds the pager and the page and registers the cell views as focusable. An update
 * refreshes only the count labels of the changed cells. A focus update locks paging while any cell
 * view is disabled, so the user cannot leave the page of a focused material.
 */
using System.Linq;
using UnityEngine;
using Jackpot;

public class PowerupItemGridView : BaseItemGridView
{
    protected override int MaxCellCountPerPage { get { return 5; } }

    [SerializeField]
    UILabel materialMissingMessage;

    public void Initialize (PowerupViewModel powerupVM)
    {
        powerupVM.ItemCells.Bind (OnChangedItems);
        powerupVM.ItemCells.Bind (OnUpdatedItems);
        powerupVM.FocusableCellViews.Bind (OnChangedFocusCells);

        Initialize ();
    }

    void OnChangedItems(object sender, ListChangedEventArgs<ItemCell> e)
    {
        if (!e.KindIsAnyOf(ListChangedEventKind.Edit))
        {
            return;
        }

        itemCells = sender as BindableList<ItemCell>;

        // The missing-material message shows only when no cells exist.
        materialMissingMessage.gameObject.SetActive(itemCells.Count == 0);

        InitPager();
        TurnPage ();
        // Passing the cell views enables all of them in the view model.
        PowerupSceneController.Instance.Command.SetFocusableViews ( cellViews );
    }

    void OnUpdatedItems(object sender, ListChangedEventArgs<ItemCell> e)
    {
        if (!e.KindIsAnyOf(ListChangedEventKind.Update))
        {
            return;
        }

        var items = sender as BindableList<ItemCell>;

        // Each changed index is matched to a view by master id; items with no view among cellViews
        // are skipped, because Find returns null for them.
        foreach (var itemIndex in e.Indexes)
        {
            var item = items[itemIndex];
            var cellView = cellViews.Find(view => view.Cell != null && view.Cell.Master.id == item.Master.id);

            if (cellView != null)
            {
                cellView.UpdateCountView();
            }
        }
    }

    void OnChangedFocusCells(object sender, ListChangedEventArgs<BaseItemCellView> e)
    {
        if (!e.KindIsAnyOf( ListChangedEventKind.Update ))
        {
            return;
        }

        // 押下不可のセルがあるとき、ページングを不可にする
        if (cellViews.Any(view => !view.IsEnable))
        {
            pager.DisablePaging();
        }
        else
        {
            pager.EnablePaging();
        }
    }

    protected override BaseItemCellView SpawnCellView()
    {
        return PowerupItemCellView.Spawn();
    }

}
