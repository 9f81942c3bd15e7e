using UnityEngine;

/// <summary>
/// ページ制御クラス
/// </summary>
public class PageController : MonoBehaviour {
	/// <summary>
	/// 前のページへの移動ボタン
	/// </summary>
	[SerializeField]
	private GameObject prevButton;

	/// <summary>
	/// 次のページへの移動ボタン
	/// </summary>
	[SerializeField]
	private GameObject nextButton;

	/// <summary>
	/// 総ページ数表示ラベル
	/// </summary>
	[SerializeField]
	private UILabel denomLabel;

	/// <summary>
	/// ページ番号表示ラベル
	/// </summary>
	[SerializeField]
	private UILabel numLabel;

	/// <summary>
	/// 現在のページのインデックス番号
	/// </summary>
	private int pageIndex = 1;

	/// <summary>
	/// ページ総数
	/// </summary>
	private int pageNum = 10;

	/// <summary>
	/// ページ番号ボタンなどの分割数。
	/// </summary>
	private int pageDivision = 5;

	/// <summary>
	/// ページが変化した時のコールバック型。
	/// </summary>
	/// <param name="index">変化後に表示されているページのインデックス番号</param>
	public delegate void OnChangeValueDelegate(int index);

	/// <summary>
	/// ページが変化した時のコールバック。
	/// </summary>
	public OnChangeValueDelegate onChangeValue;

	public void Initialize (int index, int num, int division)
	{
		// Indexes below 1 are raised to 1; num is not checked, so an index past num is kept as
		// given.
		pageIndex = Mathf.Max(index, 1);
		pageNum = num;
		pageDivision = division;

		// Only the labels are set here; button visibility and the callback wait until UpdatePage.
		denomLabel.text = pageNum.ToString();
		numLabel.text = pageIndex.ToString();
	}
	
	/// <summary>
	/// 前のページへの移動ボタンを押下した時のイベントハンドラ。
	/// </summary>
	public void OnClickPrev()
	{
		if (pageIndex <= 1) {
			return;
		}

		// Clicks at the first or last page do nothing and fire no callback.
		--pageIndex;

		UpdatePage();
	}
	
	/// <summary>
	/// 次のページの移動ボタンを押下した時のイベントハンドラ。
	/// </summary>
	public void OnClickNext()
	{
		if (pageIndex >= pageNum) {
			return;
		}

		++pageIndex;

		UpdatePage();
	}
	
	/// <summary>
	/// 表示ページの切り替え処理。
	/// </summary>
	public void UpdatePage()
	{
		// With a single page both buttons hide; with 5 pages on page 5 only the previous button
		// shows.
		bool showPrev = (pageNum >= 2 && pageIndex > 1);
		bool showNext = (pageNum >= 2 && pageIndex < pageNum);

		prevButton.SetActive(showPrev);
		nextButton.SetActive(showNext);

		denomLabel.text = pageNum.ToString();
		numLabel.text = pageIndex.ToString();

		// コールバックの呼び出し。
		if (onChangeValue != null) {
			// Also runs when UpdatePage is called directly, not just after a click.
			onChangeValue(pageIndex);
		}
	}

	void Awake() {
	}
}
