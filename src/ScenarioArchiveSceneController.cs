/*
 * Runs the scenario archive scene, where past scenarios are picked across three pages and
 * replayed. OnAwake creates the view model and the command and gives the command to the view,
 * which routes button events to it. OnStart binds ViewState and TitleText to handlers here,
 * initialises the category and list views, sets the default state and begins the first page's
 * slide-in. For each of the three page states OnUpdateViewState keeps exactly one page active, and
 * the escape key takes the same BackStatus path as the back button.
 */
using UnityEngine;
using Jalvezo.Common;

/// <summary>
/// 過去シナリオ再生シーン
/// </summary>
public class ScenarioArchiveSceneController : BaseSceneController
{
    /// <summary>
    /// シーンのロードイベントを設定
    /// </summary>
    public static void SceneLoadEvent() { SceneManager.IsReadyLoad = true; }

    /// <summary>
    /// 画面ステート
    /// </summary>
    public enum ViewState {
        /// <summary>
        /// None is the state before SetDefault runs; OnUpdateViewState does nothing for it.
        /// </summary>
        None,               // 未作成
        FirstSelect,        // 1番目の選択ページ
        CategorySelect,     // カテゴリ別の選択
        ScenarioSelect,     // シナリオの選択
    }

    // ---------------Autowired---------------
    /// <summary>
    /// タイトル
    /// </summary>
    [SerializeField]
    [ObjectLabel("タイトル", typeof(UILabel))]
    private UILabel title;

    // Viewコンポーネント
    /// <summary>
    /// 1番目の選択(初期)画面
    /// </summary>
    [SerializeField]
    [ObjectLabel("初期画面の制御コンポーネント", typeof(ScenarioArchiveFirstViewController))]
    private ScenarioArchiveFirstViewController firstViewController;
    /// <summary>
    /// カテゴリ別表示
    /// </summary>
    [SerializeField]
    [ObjectLabel("カテゴリ別表示の制御コンポーネント", typeof(ScenarioArchiveCategoryViewController))]
    private ScenarioArchiveCategoryViewController categoryViewController;
    /// <summary>
    /// リスト表示
    /// </summary>
    [SerializeField]
    [ObjectLabel("一覧表示の制御コンポーネント", typeof(ScenarioArchiveListViewController))]
    private ScenarioArchiveListViewController listViewController;
    /// <summary>
    /// イベントルーター
    /// </summary>
    [SerializeField]
    [ObjectLabel("View", typeof(ScenarioArchiveView))]
    private ScenarioArchiveView view;

    /// <summary>
    /// コマンド
    /// </summary>
    private ScenarioArchiveCommand command;
    /// <summary>
    /// ビューモデル
    /// </summary>
    private ScenarioArchiveViewModel viewModel;

    // 初期化
    protected override void OnAwake()
    {
        this.IsShowHeader = false;
        this.IsShowFooter = true;
        // The view model is created before the command that keeps it, and the command before
        // view.Init hands it to the view.
        viewModel = new ScenarioArchiveViewModel();
        command = new ScenarioArchiveCommand(viewModel, firstViewController, categoryViewController, listViewController);
        view.Init(command);
        ScenarioArchiveData.Instance.DeploymentScenarioData();
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayGacha);
    }

    protected override void OnStart()
    {
        // Binding before SetDefault lets these handlers receive the FirstSelect state and the
        // title that SetDefault writes.
        viewModel.ViewState.Bind(this.OnUpdateViewState);
        viewModel.TitleText.Bind(this.OnUpdateTitle);
        categoryViewController.Init(view, viewModel);
        // The list view's Init binds GroupId to its SelectGroup.
        listViewController.Init(view, viewModel);
        // デフォルトの初期化
        command.SetDefault();
        // 見た目から演出を開始する
        firstViewController.SlideIn();
        // フェードインアニメーションを開始するために準備完了とする
        SceneManager.IsReadyFadeIn = true;
    }

    protected override void OnResumeModal()
    {
        // Restarts the BGM that PlayScenario stops when it opens a scenario as a modal scene.
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayGacha);
    }

    // 解放
    protected override void OnDestroyed()
    {
        // The scenario data is released only when this object is destroyed while a level is
        // loading.
        if (Application.isLoadingLevel == true)
        {
            ScenarioArchiveData.Release();
        }
    }
    #region 決定・戻るボタンのイベント
    protected override void OnEscape()
    {
        command.BackStatus();
    }
    #endregion

    #region プロパティ変更時の処理
    private void OnUpdateViewState(object sender, Jackpot.PropertyChangedEventArgs<ScenarioArchiveSceneController.ViewState> e)
    {
        switch(e.NewValue)
        {
            case ViewState.FirstSelect:
                firstViewController.gameObject.SetActive(true);
                categoryViewController.gameObject.SetActive(false);
                listViewController.gameObject.SetActive(false);
                break;
            case ViewState.CategorySelect:
                firstViewController.gameObject.SetActive(false);
                categoryViewController.gameObject.SetActive(true);
                listViewController.gameObject.SetActive(false);
                // The category and list pages have their position reset right after they are
                // activated.
                categoryViewController.ResetPosition();
                break;
            case ViewState.ScenarioSelect:
                firstViewController.gameObject.SetActive(false);
                categoryViewController.gameObject.SetActive(false);
                listViewController.gameObject.SetActive(true);
                listViewController.ResetPosition();
                break;
        }
    }
    private void OnUpdateTitle(object sender, Jackpot.PropertyChangedEventArgs<string> e)
    {
        title.text = e.NewValue;
    }
    #endregion
}
