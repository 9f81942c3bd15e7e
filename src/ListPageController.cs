/*
 * Tracks a current page from 1 to maxPage, hides the previous and next buttons at the ends and
 * updates the page labels. On each step it fires pageChangeEvent, rewinds the scrollbar and starts
 * a slide. A step is refused while state is not None, and only OnTransitionEnd resets it, so that
 * callback must be wired to the end of the slide for paging to go on.
 */
using UnityEngine;

/// <summary>
/// リストのページ制御
/// </summary>
public class ListPageController : MonoBehaviour
{
	/// <summary>
	/// スライド制御コンポーネント
	/// </summary>
	[ObjectLabelAttribute("スライド制御コンポーネント", typeof(SlideTransition))]
	[SerializeField]
	private SlideTransition transition;

	// ページめくりボタン
	[ObjectLabelAttribute("前のページに戻るボタン", typeof(GameObject))]
	[SerializeField]
	private GameObject prevButton;
	[ObjectLabelAttribute("次のページに進むボタン", typeof(GameObject))]
	[SerializeField]
	private GameObject nextButton;

	// 最大ページ表示ラベル
	[SerializeField]
    [ObjectLabelAttribute("最大ページ数のラベル", typeof(UILabel))]
	private UILabel maxPageLabel;

	// 現在のページ表示ラベル
	[ObjectLabelAttribute("現在のページ数のラベル", typeof(UILabel))]
	[SerializeField]
	private UILabel currentPageLabel;

	[ObjectLabelAttribute("スクロールバーの制御コンポーネント", typeof(UIScrollBar))]
	[SerializeField]
	private UIScrollBar scrollbar;

	// 現在のページ番号
	private int currentPage;
	// ページの最大数
	private int maxPage;

	/// <summary>
	/// スライド中のステータス
	/// </summary>
	private enum TransitionState
	{
		None,
		SlideLeft,
		SlideRight,
	}
	
	private TransitionState state = TransitionState.None;


    /// <summary>
    /// ページ遷移の際のイベント
    /// </summary>
    private System.Action<int> pageChangeEvent;



    /// <summary>
    /// ページ遷移を初期化する
    /// </summary>
    /// <param name="maxPage">ページ内の最大ページ数</param>
    public void Init(int maxPage)
	{
		// Resets to page 1 without firing pageChangeEvent or sliding, and keeps any callback set
		// earlier.
		this.currentPage = 1;
		this.maxPage = maxPage;
		UpdateButtonView();
		UpdateLabel();
	}

    /// <summary>
    /// ページ遷移を初期化する
    /// </summary>
    /// <param name="maxPage">最大ページ数</param>
    /// <param name="pageChangeEvent">ページ遷移のイベント</param>
    public void Init(int maxPage, System.Action<int> pageChangeEvent)
    {
        this.currentPage = 1;
        this.maxPage = maxPage;
        this.pageChangeEvent = pageChangeEvent;
        UpdateButtonView();
        UpdateLabel();
    }

    /// <summary>
    /// ページ遷移の際のイベントを設定する
    /// </summary>
    /// <param name="pageChangeEvent">ページ遷移の際のイベント</param>
    public void SetPageChangeEvent(System.Action<int> pageChangeEvent)
    {
        this.pageChangeEvent = pageChangeEvent;
    }

    /// <summary>
    /// スライドが完了した際に呼ばれるコールバック
    /// </summary>
    public void OnTransitionEnd()
	{
		state = TransitionState.None;
	}

	/// <summary>
	/// 1つ前のページに戻る
	/// </summary>
	public void GoPrevPage()
	{
		if (currentPage <= 1)
		{
			return;
		}

		// While a slide runs, the request is dropped rather than queued.
		if (state == TransitionState.None)
		{
			// Page, buttons and labels change before the slide starts, so the new number is
			// already shown during the animation.
			currentPage--;
			UpdateButtonView();
			UpdateLabel();
			state = TransitionState.SlideLeft;

			StartTransition();
		}
	}

	/// <summary>
	/// 1つ先のページに進む
	/// </summary>
	public void GoNextPage()
	{
		// Example: with maxPage 4, page 4 returns here. From page 3 the page becomes 4, the next
		// button hides and the slide goes right.
		if (currentPage >= maxPage)
		{
			return;
		}

		if (state == TransitionState.None)
		{
			currentPage++;
			UpdateButtonView();
			UpdateLabel();
			state = TransitionState.SlideRight;

			StartTransition();
		}
	}

	/// <summary>
	/// スライドを実行する
	/// </summary>
	protected void StartTransition ()
	{
        // ページ遷移イベントが設定されていれば
        // イベントを発行する
        if (pageChangeEvent != null)
        {
            // Receives the new page number before the scrollbar reset and the slide.
            pageChangeEvent(currentPage);
        }

		// スクロールバーをリセット
		scrollbar.value = 0f;

		// スライド
		switch (state) {
		case TransitionState.SlideLeft:
			transition.Direction = SlideTransition.TransitionDirection.Left;
			break;
		case TransitionState.SlideRight:
			transition.Direction = SlideTransition.TransitionDirection.Right;
			break;
		}
		// The direction comes from the state that GoPrevPage or GoNextPage set just before.
		transition.StartTransition();
	}

    /// <summary>
    /// スワイプを受け取った時に呼ばれる
    /// </summary>
    /// <param name="direction">スワイプの方向</param>
    protected void OnSwipe(EasyTouch.SwipeDirection direction)
	{

		// A left swipe pages forward and a right swipe pages back; other directions are ignored.
		switch (direction)
		{
			case EasyTouch.SwipeDirection.Left:
				GoNextPage();
				break;
			case EasyTouch.SwipeDirection.Right:
				GoPrevPage();
				break;
		}
	}

	/// <summary>
	/// ページめくりボタンの表示／非表示の切り替え
	/// </summary>
	protected void UpdateButtonView()
	{
		if (currentPage == 1)
		{
			prevButton.gameObject.SetActive(false);
		} else {
			prevButton.gameObject.SetActive(true);
		}

		// The comparison is exact, so with maxPage 1 both buttons are hidden.
		if (currentPage == maxPage)
		{
			nextButton.gameObject.SetActive(false);
		} else {		
			nextButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// ページ情報ラベルの更新
	/// </summary>
	protected void UpdateLabel()
	{
		// Labels are optional, and unassigned ones are skipped.
		if (currentPageLabel != null)
		{
			currentPageLabel.text = currentPage.ToString();
		}

		if (maxPageLabel != null)
		{
			maxPageLabel.text = maxPage.ToString();
		}
	}
}
