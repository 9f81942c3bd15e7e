/*
 * Runs the chat word customize modal scene. On awake it creates the view model and the command. On
 * start it wires the view and the tab, list and selection display controllers to them. When the
 * scene is destroyed it saves the shared selection data, and escape closes the scene through the
 * command.
 */
using UnityEngine;

/// <summary>
/// チャットワード編集のシーンの制御クラス
/// </summary>
public class ChatCustomizeSceneController : ModalSceneController
{
    /// <summary>
    /// タブの制御コンポーネント
    /// </summary>
    [ObjectLabel("タブの制御コンポーネント", typeof(ChatCustomizeTabController))] [SerializeField]
    private ChatCustomizeTabController tabController;

    /// <summary>
    /// リスト制御コンポーネント
    /// </summary>
    [ObjectLabel("リスト制御コンポーネント", typeof(ChatCustomizeScrollViewController))] [SerializeField]
    private ChatCustomizeScrollViewController scrollViewController;

    /// <summary>
    /// 選択文言表示制御コンポーネント
    /// </summary>
    [ObjectLabel("選択文言表示制御コンポーネント", typeof(ChatCustomizeSelectViewController))] [SerializeField]
	private ChatCustomizeSelectViewController selectViewController;

    /// <summary>
    /// Viewコンポーネント
    /// </summary>
    [ObjectLabel("View", typeof(ChatCustomizeView))] [SerializeField]
    private ChatCustomizeView view;

    /// <summary>
    /// ViewModel
    /// </summary>
    private ChatCustomizeViewModel viewModel;

    /// <summary>
    /// Command
    /// </summary>
    private ChatCustomizeCommand command;

    protected override void OnAwake()
    {
        this.IsShowHeader = false;
        this.viewModel = new ChatCustomizeViewModel();
        this.command = new ChatCustomizeCommand(this.viewModel);
    }

    protected override void OnStart()
    {
        // The controllers are wired to the view model before command.Init loads the first tab, so
        // the first tab change and list contents reach them.
        this.view.Init(this.command);
        this.tabController.Init(this.viewModel);
        this.scrollViewController.Init(this.viewModel, this.view);
        this.selectViewController.Init(this.viewModel);
        this.command.Init();
    }

    protected override void OnEscape()
    {
        this.command.CloseScene();
    }

    protected override void OnDestroyed()
    {
        // Save must come before Release. The next time the scene opens, the singleton is rebuilt
        // and reads the saved masks.
        ChatCustomizeData.Instance.Save();
        ChatCustomizeData.Release();
    }
}
