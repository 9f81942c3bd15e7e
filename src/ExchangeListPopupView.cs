/*
 * Pages the current shop's exchange entries into seven reused row views and shows the player's
 * ticket count. Initialize sorts the entries, binds to the view model's OpenShop and ItemCount,
 * builds the rows once, sets up the pager and shows page 1. When OpenShop changes, for example
 * after an exchange, or when a row reports success, the entries are paged again and the current
 * page is redrawn with the same rows. Closing unbinds both handlers before every popup is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daughters;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using Utils = Jalvezo.Utils;
using UnityEngine;

public class ExchangeListPopupView : MonoBehaviour
{
    private const int MaxItemCountPerPage = 7;
    private const int DefaultPageIndex = 1;

    private readonly static string ExchangeContentRowPrefabPath = "Default/Prefabs/UI/ExchangeShop/ExchangeContentRow";

    [SerializeField]
    private UISprite personFundsContainer;

    [SerializeField]
    private ItemThumbnailBase medalIcon;
    [SerializeField]
    private UILabel personFunds;
    [SerializeField]
    private UIScrollView scroller;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private ListPageController pager;

    private int currentPageIndex;
    /// <summary>
    /// Pages are numbered from 1 and map to the half-open range [start, end). With 17 entries, page
    /// 2 covers indices 7 to 13 and page 3 covers 14 to 16, because end is capped at the list
    /// count.
    /// </summary>
    private int CurrentStartIndex { get { return (currentPageIndex - 1) * MaxItemCountPerPage; } }
    private int CurrentEndIndex { get { return Mathf.Min(currentPageIndex * MaxItemCountPerPage, sortedContents.Count); } }

    private ExchangeShopViewModel viewModel;
    private ExchangeShopCommand command;

    private ExchangeShop shop;
    private List<ExchangeContentRowView> rowViews;

    private List<ExchangeContent> sortedContents;


    public void Initialize(ExchangeShopViewModel viewModel, ExchangeShopCommand command, ExchangeShop shop)
    {
        this.viewModel = viewModel;
        this.command = command;
        sortedContents = SortContentList(shop.item_list);
        this.shop = shop;

        // Kept hidden until OnOpenPopup shows it.
        personFundsContainer.gameObject.SetActive(false);
        this.viewModel.OpenShop.Bind(OnUpdateOpenShop);
        this.viewModel.ItemCount.Bind(OnUpdateItemCount);

        // Starting count comes from the user's items, and a missing ticket counts as 0. After
        // this, OnUpdateItemCount keeps the label current.
        var ticket = User.Instance.Items.Find(i => i.item_m_id == shop.master.item_m_id);
        var itemCount = ticket == null ? 0 : ticket.amount;
        personFunds.text = itemCount.ToString();

        SetExchangeItemSprite();
        SpawnRowViews();
        InitPager(sortedContents);
        TurnPage(DefaultPageIndex);
    }

    public void OnUpdateOpenShop(object sender, PropertyChangedEventArgs<ExchangeShop> e)
    {
        // A null shop is ignored, which leaves the old list on screen.
        if (e.NewValue == null) return;

        shop = e.NewValue;
        sortedContents = SortContentList(shop.item_list);
        InitPager(sortedContents);
        // Stays on the current page rather than going back to page 1. If that page is now past the
        // end, no entries fall in its range and every row is hidden.
        TurnPage(currentPageIndex);
    }

    public void OnUpdateItemCount(object sender, PropertyChangedEventArgs<int> e)
    {
        personFunds.text = e.NewValue.ToString();
    }

    public void OnClickClose()
    {
        // Unbound so the closed popup stops receiving view model changes.
        viewModel.OpenShop.Unbind(OnUpdateOpenShop);
        viewModel.ItemCount.Unbind(OnUpdateItemCount);
        personFundsContainer.gameObject.SetActive(false);
        CustomStackPopupManager.Instance.CloseAll();
    }

    public void OnOpenPopup()
    {
        scroller.ResetPosition();
        personFundsContainer.gameObject.SetActive(true);
    }

    private void SetExchangeItemSprite()
    {
        medalIcon.LoadAtlas(shop.master.TicketItemMaster.thumbnail);
        medalIcon.SetSprite(ExchangeShopViewController.ThumbnailSpriteName + shop.master.TicketItemMaster.id);
    }

    private List<ExchangeContent> GetCurrentPageContents(List<ExchangeContent> contents)
    {
        var pageContetns = new List<ExchangeContent>(MaxItemCountPerPage);

        // Scans the whole list and keeps the indices inside the current page's range. The range is
        // read from currentPageIndex, so TurnPage sets the index before calling this.
        for (int i = 0; i < contents.Count; i++)
        {
            if (CurrentStartIndex <= i && i < CurrentEndIndex)
            {
                pageContetns.Add(contents[i]);
            }
        }

        return pageContetns;
    }

    private void SpawnRowViews()
    {
        // Seven rows are created once and paging only swaps their content. This is why a row
        // compares master ids before rebuilding its thumbnail.
        rowViews = new List<ExchangeContentRowView>(MaxItemCountPerPage);

        for (int i = 0; i < MaxItemCountPerPage; i++)
        {
            var child = Utils.Unity.LoadPrefab(ExchangeContentRowPrefabPath);
            var row = child.GetComponent<ExchangeContentRowView>();
            rowViews.Add(row);
            Utils.Unity.AddChild(grid.gameObject, row.gameObject);
        }

        grid.Reposition();
    }

    private void InitPager(List<ExchangeContent> contents)
    {
        // The page count rounds up: 15 entries / 7 is about 2.14, which gives 3 pages. An empty
        // list still gets one page.
        var max = Mathf.CeilToInt(contents.Count / (float)MaxItemCountPerPage);

        pager.Init(Mathf.Max(max, 1), OnChangePageNum);
    }

    private void OnChangePageNum(int pageNum)
    {
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);
        TurnPage(pageNum);
    }

    private void TurnPage(int currentPage)
    {
        currentPageIndex = currentPage;

        var pageContents = GetCurrentPageContents(sortedContents);

        SetItemGrid(pageContents);
    }

    private void SetItemGrid(List<ExchangeContent> visibleContents)
    {
        // Capacity is 7 here because the list was created with that capacity and filled to it.
        // Rows past the page's entries are hidden, and each shown row gets UpdateListItem as its
        // success callback.
        for (int i = 0; i < rowViews.Capacity; i++)
        {
            if (i < visibleContents.Count)
            {
                rowViews[i].gameObject.SetActive(true);
                rowViews[i].Initialize(viewModel, command, visibleContents[i], shop.master, UpdateListItem);
            }
            else
            {
                rowViews[i].gameObject.SetActive(false);
            }
        }
    }

    private void UpdateListItem()
    {
        // Repages and redraws without sorting again. After an item exchange, the new sort order
        // comes from OnUpdateOpenShop, which the command triggers before this callback runs.
        InitPager(sortedContents);
        TurnPage(currentPageIndex);
    }

    private List<ExchangeContent> SortContentList(List<ExchangeContent> list)
    {
        // Exchangeable entries come first (a true CanExchange maps to 0, false to 1), and ties are
        // ordered by master id ascending. OrderBy compares these tuple keys.
        return list.OrderBy(c => new Jackpot.Tuple<int, int>(Convert.ToInt32(!c.CanExchange), c.master.id)).ToList();
    }
}
