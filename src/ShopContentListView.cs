/*
 * Shows one shop's contents in pages of up to 20 rows, reusing a fixed pool of row views.
 * Initialize sets the title and icons, binds the content list and funds, spawns the rows, sets up
 * the pager and shows page 1. When the bound list is edited, the pager is rebuilt and the current
 * page is redrawn. Page changes from the pager play a sound and redraw the page.
 */
using System.Collections.Generic;

using Jackpot;

using Peldaria;

using Jalvezo.Utils;

using SoundEvents = Jalvezo.Common.SoundEvents;
using DictionaryKeys = Jalvezo.Common.DictionaryKeys;

using UnityEngine;

/// <summary>
/// ポップアップ表示時のショップリストを制御
/// </summary>
public class ShopContentListView : MonoBehaviour
{
	public const string PrefabPath = "Default/Prefabs/UI/Shop/ShopContentListView";

	/// <summary>
	/// Sets both the page size and the number of pooled row views.
	/// </summary>
	private const int MaxItemCountPerPage = 20;

	/// <summary>
	/// Page numbers start at 1; CurrentStartIndex subtracts 1 from them.
	/// </summary>
	private const int DefaultPageIndex = 1;

	[SerializeField]
	private UISprite personFundsContainer;
	[SerializeField]
	private UISprite coinIcon;
	[SerializeField]
	private UISprite medalIcon;
	[SerializeField]
	private UILabel personFunds;
	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UIScrollView scroller;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private ListPageController pager;

	/// <summary>
	/// The current page, counted from 1.
	/// </summary>
	private int currentPageIndex;

	/// <summary>
	/// ページ開始時IDを取得する
	/// </summary>
	private int CurrentStartIndex { get { return (currentPageIndex - 1) * MaxItemCountPerPage; } }

	/// <summary>
	/// ページ終了時IDを取得する
	/// </summary>
	private int CurrentEndIndex { get { return Mathf.Min(currentPageIndex * MaxItemCountPerPage, contents.Count); } }

	/// <summary>
	/// Snapshot of the bound content list; it is replaced on every edit event.
	/// </summary>
	private List<ShopContentInfo> contents;

	/// <summary>
	/// Fixed pool of rows that SetItemGrid fills or hides; rows are never created or destroyed
	/// after spawning.
	/// </summary>
	private List<ShopContentRowView> rowViews;

	private ShopType shopType;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="shopVM">ショップのモデル</param>
	/// <param name="shopType">ショップ種別</param>
	public void Initialize(ShopViewModel shopVM, ShopType shopType)
	{
		this.shopType = shopType;

		// Taken before the bindings, so the first page draws from the list as it is now.
		contents = shopVM.Contents.AsList();

		SwitchShopMode(shopType);

		// ショップ下のコインメダル表示制御
		this.personFundsContainer.gameObject.SetActive(false);

		// Edits to the list redraw the current page; fund changes update the label.
		shopVM.Contents.Bind(OnEditContent);
		shopVM.PersonFunds.Bind(OnUpdateFunds);

		this.personFunds.text = shopVM.PersonFunds.Value.ToString();

		// The rows must exist before TurnPage, since SetItemGrid indexes into them.
		this.SpawnRowViews();
		this.InitPager(contents);

		this.TurnPage(DefaultPageIndex);
	}

	/// <summary>
	/// 開かれたときに呼ばれる
	/// </summary>
	public void OnOpen()
	{
		// ショップを開いた際の表示をトップにセットする
		scroller.ResetPosition();

		// ショップ下のコインメダル表示
		this.personFundsContainer.gameObject.SetActive(true);
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void OnCloseBtn()
	{
		// ショップ下のコインメダル非表示
		this.personFundsContainer.gameObject.SetActive(false);

		CustomStackPopupManager.Instance.Close();
	}

	/// <summary>
	/// ポップアップタイトル名の切り替え
	/// </summary>
	/// <param name="shopType">ショップ種別</param>
	private void SwitchShopMode(ShopType shopType)
	{
		switch (shopType)
		{
			case ShopType.medal:
				title.text = Localizer.Translate(DictionaryKeys.Shop.ShopMedal); break;
			case ShopType.coin:
				title.text = Localizer.Translate(DictionaryKeys.Shop.ShopCoin); break;
			default:
				// Types other than medal or coin get an empty title and show neither icon.
				title.text = string.Empty; break;
		}

		this.coinIcon.gameObject.SetActive(shopType == ShopType.coin);
		this.medalIcon.gameObject.SetActive(shopType == ShopType.medal);
	}

	/// <summary>
	/// 表示するアイテム一覧を取得
	/// </summary>
	/// <param name="contents">ショップに並べるアイテム一覧</param>
	/// <returns>表示するアイテム一覧</returns>
	private List<ShopContentInfo> GetCurrentPageContents(List<ShopContentInfo> contents)
	{
		List<ShopContentInfo> currentPageContents = new List<ShopContentInfo>(MaxItemCountPerPage);
		for (var i = 0; i < contents.Count; ++i)
		{
			// For example, with 45 items page 2 takes indexes 20 to 39, and page 3 takes 40 to 44
			// because the end index stops at the count.
			if (this.CurrentStartIndex <= i && i < this.CurrentEndIndex)
			{
				currentPageContents.Add(contents[i]);
			}
		}

		return currentPageContents;
	}

	/// <summary>
	/// ポップアップ内リストに格納するViewを生成
	/// </summary>
	private void SpawnRowViews()
	{
		// Spawns 20 rows once and adds each to the grid before laying the grid out.
		this.rowViews = new List<ShopContentRowView>(MaxItemCountPerPage);
		for (int i = 0; i < MaxItemCountPerPage; ++i)
		{
			var rowView = ShopContentRowView.Spawn();
			this.rowViews.Add(rowView);

			this.grid.gameObject.AddChild(rowView.gameObject);
		}

		this.grid.Reposition();
	}

	/// <summary>
	/// モデルの変更イベント
	/// </summary>
	/// <param name="sender">sender</param>
	/// <param name="e">パラメータ</param>
	private void OnEditContent(object sender, ListChangedEventArgs<ShopContentInfo> e)
	{
		// Reacts only to Edit events; other list changes are ignored.
		if (!e.KindIsAnyOf(ListChangedEventKind.Edit))
		{
			return;
		}

		contents = (sender as BindableList<ShopContentInfo>).AsList();

		// The page count is rebuilt but the current page number is kept for the redraw.
		this.InitPager(contents);

		this.TurnPage(this.currentPageIndex);
	}

	/// <summary>
	/// 項目変更イベント
	/// </summary>
	/// <param name="contents">更新後のリスト</param>
	private void InitPager(List<ShopContentInfo> contents)
	{
		// Rounds the page count up, for example 45 items give 2.25 and then 3 pages; an empty list
		// still gets 1 page.
		int pageNum = Mathf.CeilToInt(contents.Count / (float)MaxItemCountPerPage);
		this.pager.Init(Mathf.Max(pageNum, 1), this.OnChangePageNum);
	}

	/// <summary>
	/// ページ切り替え時処理
	/// </summary>
	/// <param name="pageNum">切り替え予定のページ</param>
	private void OnChangePageNum(int pageNum)
	{
		// Plays the page-turn sound, which is used only for pager-driven changes.
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);
		this.TurnPage(pageNum);
	}

	/// <summary>
	/// ページ再描画
	/// </summary>
	/// <param name="currentPage">現在のページ</param>
	private void TurnPage(int currentPage)
	{
		// Saved first, because CurrentStartIndex and CurrentEndIndex read it while the page
		// contents are built.
		currentPageIndex = currentPage;

		// 再描画
		this.SetItemGrid(this.GetCurrentPageContents(this.contents));
	}

	/// <summary>
	/// ポップアップ内リストにデータをプールする
	/// </summary>
	/// <param name="visibleContents">表示するアイテム一覧</param>
	private void SetItemGrid(List<ShopContentInfo> visibleContents)
	{
		// Loops over all 20 pooled rows: the first rows show the visible items and the remaining
		// rows are hidden.
		for (int i = 0; i < this.rowViews.Capacity; ++i)
		{
			if (i < visibleContents.Count)
			{
				this.rowViews[i].gameObject.SetActive(true);

				this.rowViews[i].Initialize(visibleContents[i], shopType);
			}
			else
			{
				this.rowViews[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// コイン・メダル表示更新処理
	/// </summary>
	/// <param name="sender">sender</param>
	/// <param name="e">パラメータ</param>
	private void OnUpdateFunds(object sender, PropertyChangedEventArgs<int> e)
	{
		// Shows the new funds value passed in by the bound property.
		this.personFunds.text = e.NewValue.ToString();
	}
}
