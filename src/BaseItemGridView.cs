/*
 * Shows itemCells one page at a time through a fixed pool of cell views. Initialize creates
 * MaxCellCountPerPage views from SpawnCellView under the grid. A subclass fills itemCells, calls
 * InitPager to set the page count, and calls TurnPage to refill the pool for pager.CurrentPage;
 * the pager's change callback also calls TurnPage. Pages are numbered from 1, and slots past the
 * last item are hidden.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

public abstract class BaseItemGridView : MonoBehaviour {
	/// <summary>
	/// マスター一覧
	/// </summary>
	protected IList<ItemCell> itemCells;

	/// <summary>
	/// マスタースプライトビュー一覧
	/// </summary>
	protected List<BaseItemCellView> cellViews;

	/// <summary>
	/// 1ページあたり表示できるマスターの最大数
	/// </summary>
	protected abstract int MaxCellCountPerPage { get; }

	[SerializeField]
	private UIGrid grid; // マスターを配置するUIGrid

	[SerializeField]
	protected ItemListPageController pager; // ページャー

	/// <summary>
	/// 現在のページの開始位置インデックス
	/// </summary>
	private int CurrentStartIndex {
		get { return (pager.CurrentPage - 1) * MaxCellCountPerPage; }
	}

	/// <summary>
	/// 現在のページの終了位置インデックス
	/// </summary>
	private int CurrentEndIndex {
		// With 10 per page and 23 items, page 3 runs from index 20 up to, but not including,
		// min(30, 23) = 23.
		get { return Mathf.Min(pager.CurrentPage * MaxCellCountPerPage, itemCells.Count); }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize() {
		cellViews = new List<BaseItemCellView>();
		CreateCellView();
	}

	/// <summary>
	/// 表示するマスタースプライトビューの生成
	/// </summary>
	void CreateCellView() {
		cellViews = new List<BaseItemCellView>(MaxCellCountPerPage);

		// Capacity equals MaxCellCountPerPage here, and the list never grows past it, so both
		// loops treat Capacity as the pool size.
		for (int i = 0; i < cellViews.Capacity; i++) {
			BaseItemCellView cell = SpawnCellView();
			cellViews.Add(cell);
			grid.AddChild(cell.transform);
			cell.transform.localScale = Vector3.one;
			cell.transform.position = Vector3.zero;
		}
		// Asks the UIGrid to lay out the new children on its next update.
		grid.repositionNow = true;
	}

	/// <summary>
	/// 現在表示するマスターを取得する
	/// </summary>
	/// <returns>表示するマスターのリスト</returns>
	List<ItemCell> GetCurrentPageCells() {
		var temp = new List<ItemCell>(MaxCellCountPerPage);
		for (int i = 0; i < itemCells.Count; i++) {
			if (!(CurrentStartIndex <= i && i < CurrentEndIndex)) {
				continue;
			}

			temp.Add(itemCells[i]);
		}

		return temp;
	}

	/// <summary>
	/// 表示するマスターの設定
	/// </summary>
	/// <param name="visibleCells">表示するマスターのリスト</param>
	private void SetItemGrid(List<ItemCell> visibleCells) {
		for (int i = 0; i < cellViews.Capacity; i++) {
			// Slots with no item are hidden, for example 7 of 10 on a last page holding 3 items.
			if (i >= visibleCells.Count) {
				cellViews[i].gameObject.SetActive(false);
			} else {
				cellViews[i].gameObject.SetActive(true);
				cellViews[i].Initialize(visibleCells[i]);
			}
		}
	}

	#region Event

	/// <summary>
	/// ページ変更時のイベント
	/// </summary>
	/// <param name="pageNum">ページ番号</param>
	private void OnChangePageNum(int pageNum) {
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);
		// The page shown is read from pager.CurrentPage; pageNum is not used.
		TurnPage();
	}

	#endregion

	/// <summary>
	/// 全ページ数を初期化
	/// </summary>
	protected void InitPager() {
		// 23 items at 10 per page gives ceil(2.3) = 3 pages; an empty list gives 0, which is
		// raised to 1 page.
		int pageNum = Mathf.CeilToInt((float) itemCells.Count / (float) MaxCellCountPerPage);
		pager.Init(Mathf.Max(pageNum, 1), itemCells.Count, OnChangePageNum);
	}

	/// <summary>
	/// ページめくり
	/// </summary>
	protected void TurnPage() {
		SetItemGrid(GetCurrentPageCells());
	}

	/// <summary>
	/// マスタースプライトビューの生成
	/// </summary>
	/// <returns></returns>
	protected abstract BaseItemCellView SpawnCellView();
}
