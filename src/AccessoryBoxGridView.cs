/*
 * Shows the visible accessory list in a fixed pool of 25 reusable cells, split into pages. An Edit
 * or Remove on the visible list resets the pager and draws the current page again. An Update on
 * the full list refreshes only the cells that show the changed accessories. Initialize must run
 * before the lists are filled, or the first change is missed.
 */
using Jackpot;
using Jalvezo.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AccessoryBoxGridView : MonoBehaviour {
	private const int MaxCellCountPerPage = 25;

    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private ItemListPageController pager;

    private IList<BaseAccessoryListController.AccessoryDetail> visibleDetails;
    private List<AccessoryBoxCellView> cellViews;

    /// <summary>
    /// Pages start at 1, so page 2 starts at index 25.
    /// </summary>
    private int CurrentStartIndex {
        get {
            return (pager.CurrentPage - 1) * MaxCellCountPerPage;
        }
    }

    /// <summary>
    /// Clamped to the list size: page 2 of 30 items ends at 30, not 50.
    /// </summary>
    private int CurrentEndIndex {
        get {
            return Mathf.Min(pager.CurrentPage * MaxCellCountPerPage, visibleDetails.Count);
        }
    }

    public void Initialize(AccessoryBoxViewModel boxVM) {
        CreateCellView();
        boxVM.VisibleAccessoryDertails.Bind(OnChangedAccessories);
        boxVM.AccessoryDetails.Bind(OnUpdatedAccessoryDetails);
    }

    private void OnChangedAccessories(object sender, ListChangedEventArgs<BaseAccessoryListController.AccessoryDetail> e) {
        if(!e.KindIsAnyOf(ListChangedEventKind.Edit, ListChangedEventKind.Remove)) return;

        visibleDetails = sender as BindableList<BaseAccessoryListController.AccessoryDetail>;

        // 30 items gives 2 pages; 0 items gives 0, which the next line raises to 1.
        int pageNum = Mathf.CeilToInt(visibleDetails.Count/(float)MaxCellCountPerPage);
        pager.Init(Mathf.Max(pageNum, 1), visibleDetails.Count, OnChangePageNum);
        TurnPage();
    }

    private void OnUpdatedAccessoryDetails(object sender, ListChangedEventArgs<BaseAccessoryListController.AccessoryDetail> e) {
        if(!e.KindIsAnyOf(ListChangedEventKind.Update)) return;

        var newDetails = sender as BindableList<BaseAccessoryListController.AccessoryDetail>;
        // Indexes point into the full list, so each one is matched to a cell by accessory id.
        // Accessories not shown on this page have no cell and are skipped.
        foreach (var index in e.Indexes) {
            var detail = newDetails[index];
            var prevView = cellViews.Find(view => view.Accessory != null && view.Accessory.id == detail.Accessory.id);
            if(prevView != null) prevView.UpdateSaleView();
        }
    }

    private void CreateCellView() {
        // Capacity is fixed at 25 here, and later loops use it as the pool size.
        cellViews = new List<AccessoryBoxCellView>(MaxCellCountPerPage);
        for (var i = 0; i < cellViews.Capacity; i++) {
            var cellView = AccessoryBoxCellView.Spawn();
            cellViews.Add(cellView);
            grid.AddChild(cellView.transform);
            cellView.transform.localScale = Vector3.one;
            cellView.transform.position = Vector3.zero;
        }
        grid.repositionNow = true;
    }

    private void TurnPage() {
        SetAccessoryGrid(GetCurrentPageDetails());
    }

    private List<BaseAccessoryListController.AccessoryDetail> GetCurrentPageDetails() {
        var currentDetails = new List<BaseAccessoryListController.AccessoryDetail>(MaxCellCountPerPage);
        // Scans the whole list and keeps only the indexes inside the current page's range.
        for (var i = 0; i < visibleDetails.Count; i++) {
            if (CurrentStartIndex <= i && i < CurrentEndIndex) {
                currentDetails.Add(visibleDetails[i]);
            }
        }
        return currentDetails;
    }

    private void SetAccessoryGrid(List<BaseAccessoryListController.AccessoryDetail> visibleDetails) {
        // Fills the first cells in order and hides the unused rest, for example on a short last
        // page.
        for (var i = 0; i < cellViews.Capacity; i++) {
            if (i < visibleDetails.Count) {
                cellViews[i].gameObject.SetActive(true);
                cellViews[i].Initialize(visibleDetails[i]);
            } else {
                cellViews[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnChangePageNum(int pageNum) {
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);
        TurnPage();
    }
}
