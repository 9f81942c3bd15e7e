/*
 * Drives paged item lists by tracking the current page, showing or hiding the previous and next
 * buttons, updating the page and item count labels, and starting a slide for each page step. Steps
 * come from the buttons or from swipes registered in Awake. A step is only taken while no slide is
 * running. The state set by GoPrevPage or GoNextPage stays until OnTransitionEnd is called, so
 * that callback must be wired to the end of the slide or paging stops after one step.
 */
using UnityEngine;

/// <summary>
/// アイテム一覧のページコントロールのコンポーネント
/// </summary>
public class ItemListPageController : MonoBehaviour
{
    /// <summary>
    /// 現在のページ数
    /// </summary>
    public int CurrentPage { get; private set; }


    /// <summary>
    /// スライド制御コンポーネント
    /// </summary>
    [ObjectLabelAttribute("スライド制御コンポーネント", typeof(SlideTransition))]
    [SerializeField]
    private SlideTransition transition;
    [SerializeField]
    [ObjectLabelAttribute("EasyTouchの検知コンポーネント", typeof(TouchManager))]
    private TouchManager touchManager;

    // ページめくりボタン
    [ObjectLabelAttribute("前のページに戻るボタン", typeof(GameObject))]
    [SerializeField]
    private GameObject prevButton;
    [ObjectLabelAttribute("次のページに進むボタン", typeof(GameObject))]
    [SerializeField]
    private GameObject nextButton;

    // 最大ページ表示ラベル
    [ObjectLabelAttribute("最大ページ数のラベル", typeof(UILabel))]
    [SerializeField]
    private UILabel maxPageLabel;

    // 現在のページ表示ラベル
    [ObjectLabelAttribute("現在のページ数のラベル", typeof(UILabel))]
    [SerializeField]
    private UILabel currentPageLabel;

    // アイテムの個数
    [ObjectLabelAttribute("アイテム数のラベル", typeof(UILabel))]
    [SerializeField]
    private UILabel itemCountLabel;


    /// <summary>
    /// 最大ページ数
    /// </summary>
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

    /// <summary>
    /// スライド中のステータス
    /// </summary>
    private TransitionState state = TransitionState.None;

    /// <summary>
    /// ページ遷移のイベント
    /// </summary>
    private System.Action<int> pageChangeEvent;

    /// <summary>
    /// ページネーションを有効にするかのフラグ
    /// </summary>
    private bool isEnablePaging = true;


    /// <summary>
    /// ページ遷移を初期化する
    /// </summary>
    /// <param name="maxPage">最大ページ数</param>
    public void Init(int maxPage)
    {
        // Starts at page 1, and with maxPage 1 both buttons are hidden. This overload keeps any
        // pageChangeEvent set earlier.
        CurrentPage = 1;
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
        CurrentPage = 1;
        this.maxPage = maxPage;
        this.pageChangeEvent = pageChangeEvent;
        UpdateButtonView();
        UpdateLabel();
    }

    /// <summary>
    /// ページ遷移を初期化する
    /// </summary>
    /// <param name="maxPage">最大ページ数</param>
    /// <param name="itemCount">アイテムの個数</param>
    /// <param name="pageChangeEvent">ページ遷移のイベント</param>
    public void Init(int maxPage, int itemCount, System.Action<int> pageChangeEvent)
    {
        CurrentPage = 1;
        this.maxPage = maxPage;
        this.pageChangeEvent = pageChangeEvent;
        UpdateButtonView();
        UpdateLabel();
        SetItemCount(itemCount);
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
    /// アイテムの所持数を設定する
    /// </summary>
    /// <param name="itemCount">アイテムの所持数</param>
    public void SetItemCount(int itemCount)
    {
        if (itemCountLabel != null)
        {
            itemCountLabel.text = itemCount.ToString();
        }
    }

    /// <summary>
    /// ページネーションを有効にする
    /// </summary>
    public void EnablePaging()
    {
        // Enables the buttons' ButtonAction and reactivates the swipe detector; button visibility
        // from UpdateButtonView is left untouched.
        SwitchPagingBtn(true);
        isEnablePaging = true;
        touchManager.gameObject.SetActive(true);
    }

    /// <summary>
    /// ページネーションを無効にする
    /// </summary>
    public void DisablePaging()
    {
        SwitchPagingBtn(false);
        isEnablePaging = false;
        touchManager.gameObject.SetActive(false);
    }

    /// <summary>
    /// スライドが完了した際に呼ばれるコールバック
    /// </summary>
    public void OnTransitionEnd()
    {
        // Clears the lock so the next GoPrevPage or GoNextPage can run.
        state = TransitionState.None;
    }

    /// <summary>
    /// 1つ前のページに戻る
    /// </summary>
    public void GoPrevPage()
    {
        if (!isEnablePaging)
        {
            return;
        }
        // On page 1 nothing happens: no event is fired and no slide starts.
        if (CurrentPage <= 1)
        {
            return;
        }

        // Ignored while a slide is in progress, so rapid taps or swipes cannot skip pages.
        if (state == TransitionState.None)
        {
            CurrentPage--;
            UpdateButtonView();
            UpdateLabel();
            // state must be set before StartTransition, whose switch reads it to pick the slide
            // direction.
            state = TransitionState.SlideLeft;

            StartTransition();
        }
    }

    /// <summary>
    /// 1つ先のページに進む
    /// </summary>
    public void GoNextPage()
    {
        if (!isEnablePaging)
        {
            return;
        }
        // Example: with maxPage 3 and CurrentPage 3 the call returns here. From page 2 it moves to
        // 3, hides the next button and slides right.
        if (CurrentPage >= maxPage)
        {
            return;
        }

        if (state == TransitionState.None)
        {
            CurrentPage++;
            UpdateButtonView();
            UpdateLabel();
            state = TransitionState.SlideRight;

            StartTransition();
        }
    }

    /// <summary>
    /// スライドを実行する
    /// </summary>
    protected void StartTransition()
    {
        // The callback receives the already updated page number and runs before the slide starts.
        if (pageChangeEvent != null)
        {
            pageChangeEvent(CurrentPage);
        }


        // スライド
        switch (state)
        {
            case TransitionState.SlideLeft:
                transition.Direction = SlideTransition.TransitionDirection.Left;
                break;
            case TransitionState.SlideRight:
                transition.Direction = SlideTransition.TransitionDirection.Right;
                break;
        }
        transition.StartTransition();
    }

    /// <summary>
    /// スワイプを受け取った時のアクション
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
        // Exact comparison with the first and last page decides each button.
        if (CurrentPage == 1)
        {
            prevButton.gameObject.SetActive(false);
        }
        else
        {
            prevButton.gameObject.SetActive(true);
        }

        if (CurrentPage == maxPage)
        {
            nextButton.gameObject.SetActive(false);
        }
        else
        {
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
            currentPageLabel.text = CurrentPage.ToString();
        }

        if (maxPageLabel != null)
        {
            maxPageLabel.text = maxPage.ToString();
        }
    }

    /// <summary>
    /// ボタンの有効／無効を切り替える
    /// </summary>
    /// <param name="enable">有効／無効の切り替え</param>
    protected void SwitchPagingBtn(bool enable)
    {
        // Only buttons that carry a ButtonAction are switched; a button without one stays as it
        // is.
        var buttonAction = nextButton.GetComponent<Jalvezo.Common.ButtonAction>();
        if (buttonAction != null)
        {
            buttonAction.Enabled = enable;
        }

        buttonAction = prevButton.GetComponent<Jalvezo.Common.ButtonAction>();
        if (buttonAction != null)
        {
            buttonAction.Enabled = enable;
        }
    }

    /// <summary>
    /// Registers OnSwipe once, so touchManager must be assigned before this object wakes.
    /// </summary>
    void Awake()
    {
        // EasyTouchのスワイプイベントを登録
        touchManager.RegisterSwipeAction(OnSwipe);
    }
}
