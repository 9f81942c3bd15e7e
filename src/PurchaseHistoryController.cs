/*
 * Shows stone balances and a paged purchase history in a popup. Initialize builds the view model
 * and command, binds the labels and the list handler, creates a pool of 20 hidden rows and then
 * requests the history. When the list is edited, the handler draws the current page and sets the
 * pager's page count. The pager's callback redraws the chosen page by reusing the pooled rows.
 */
using UnityEngine;
using Peldaria;
using System.Collections.Generic;
using Jalvezo.Utils;
using System.Collections;
using Jackpot;

public class PurchaseHistoryController : MonoBehaviour 
{
    private const string HistoryItemPrefabPath = "Default/Prefabs/UI/PurchaseHistory/PurchaseHistoryListItem";
	/// <summary>
	/// Serves as both the page size and the number of pooled rows, so UpdateList always finds a row
	/// at indexes 0 to 19.
	/// </summary>
	private static readonly int ItemsPerPage = 20;

	[SerializeField] private UIScrollView scrollView;
	[SerializeField] private UIGrid grid;

	[SerializeField] private UILabel totalLabel;  
	[SerializeField] private UILabel purchasedLabel;
	[SerializeField] private UILabel freeLabel;

    [SerializeField] private ListPageController pager; 

	/// <summary>
	/// Pages are numbered from 1, which the start index calculation in UpdateList depends on.
	/// </summary>
	private int currentPage = 1;

	private PurchaseHistoryViewModel viewModel;
	private PurchaseHistoryCommand command;

	/// <summary>
	/// ポップアップ画面の初期化を行います
	/// </summary>
	public void Initialize()
	{
		viewModel = new PurchaseHistoryViewModel();
		command = new PurchaseHistoryCommand(viewModel);

		BindObject();
		InitView();
		FetchPurchaseHistory();
	}

	/// <summary>
	/// ×ボタン押下時に呼ばれます
	/// </summary>
	public void OnClickClose()
	{
		command.ClosePopup();
	}

    /// <summary>
    /// 内訳ボタン
    /// </summary>
    public void OnClickBreakdown()
    {
        CustomStackPopupManager.Instance.Open("Default/Prefabs/UI/StoneBreakdown/StoneBreakdownPopup").GetComponent<StoneBreakdownController>().Initialize();
    }

	/// <summary>
	/// 画面の初期化
	/// </summary>
	private void InitView()
	{
		totalLabel.text = string.Empty;                        
		purchasedLabel.text = string.Empty;            
		freeLabel.text = string.Empty;      
		// The popup's grid counts its hidden rows too (the prefab's hideInactive is off): UpdateList takes row i by GetChild(i).
		grid.hideInactive = false;

        for (int i = 0; i < ItemsPerPage; i++)
        {
			var item = Jalvezo.Utils.Unity.LoadPrefab(HistoryItemPrefabPath);
            Jalvezo.Utils.Unity.AddChild(grid.gameObject, item);
            item.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// 購入履歴をAPI経由で取得
	/// </summary>
	private void FetchPurchaseHistory()
	{
		command.FetchPurchaseHistory();
	}

	/// <summary>
	/// 購入履歴リストの更新
	/// </summary>
	/// <param name="pageNum">ページ数</param>
	private void UpdateList(int pageNum)
	{
		var historyList = viewModel.HistoryList.AsList();

		// With 45 entries, page 2 covers indexes 20 to 40 and page 3 covers 40 to 45, so five rows
		// are shown and the rest stay hidden.
		int from = (pageNum - 1) * ItemsPerPage;
		int to = (from + ItemsPerPage < historyList.Count) ? from + ItemsPerPage : historyList.Count;
		
					
		// レコードリストの初期化
		var children = grid.GetChildList();
		// Every row is hidden first, so rows left over from a fuller page disappear.
		children.ForEach(itemTrans => {
			itemTrans.gameObject.SetActive(false);
		});

		// from番目～to番目のレコードを、用意済みのリストアイテムに表示する
		for (var i = from; i < to; ++i)
		{                                
			var record = grid.GetChild(i - from).gameObject;                                
			record.SetActive(true);

			var item = record.GetComponent<PurchaseHistoryListItemController>();                                
			item.Initialize(historyList[i]);
		}

		StartCoroutine(ResetPosition());
    }

	/// <summary>
	/// 少し待ってからコンテンツの位置を更新します
	/// </summary>
	private IEnumerator ResetPosition()
	{
		// Waits 0.05 seconds before repositioning the grid and resetting the scroll view.
		yield return new WaitForSeconds(0.05f);
		grid.Reposition();
		scrollView.ResetPosition();
	}
		
	/// <summary>
	/// データバインド
	/// </summary>
	private void BindObject()
	{            
		viewModel.TotalMoney.Bind((s, e) => {
			totalLabel.text = e.NewValue.ToString();
		});
		viewModel.PurchasedMoney.Bind((s, e) => {
			purchasedLabel.text = e.NewValue.ToString();
		});
		viewModel.FreeMoney.Bind((s, e) => {
			freeLabel.text = e.NewValue.ToString();
		});
		// Registered once; only an Edit change redraws the list and sets up the pager, so other
		// list events are ignored.
		viewModel.HistoryList.BindOnce((s, e) =>{
			if (e.Kind != ListChangedEventKind.Edit)
				return;

			UpdateList(currentPage);

			// ページリストの初期化
			var histories = viewModel.HistoryList.AsList();
			// For example, 45 entries give ceil(2.25) = 3 pages, and 0 entries give 0, which is
			// raised to 1 so the pager always has a page.
			int pageNum = Mathf.CeilToInt((float)histories.Count / ItemsPerPage);
			pageNum = Mathf.Max(pageNum, 1);

			// The callback records the chosen page so the next Edit redraws the same page.
			pager.Init(pageNum, ((page) => {
				currentPage = page;
				UpdateList(currentPage);
			}));
		});
	}
}
