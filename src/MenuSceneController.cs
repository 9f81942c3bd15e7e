/*
 * Builds the menu scene on awake: creates the view model and command, hands the command to the
 * view, starts the list slide-in and plays home BGM. The escape key sends the player home through
 * the same command that the back button uses.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Jalvezo.Common;

public class MenuSceneController : BaseSceneController
{
    // ビューモデル
    private MenuSceneViewModel viewModel;

    /// <summary>
    /// ビューオブジェクト
    /// </summary>
    [SerializeField, ObjectLabel("メニューのView", typeof(MenuSceneView))]
    private MenuSceneView view;

    /// <summary>
    /// リストのスライド制御コンポーネント
    /// </summary>
    [SerializeField, ObjectLabel("リストのスライド制御コンポーネント", typeof(ListSlideController))]
    private ListSlideController listSlideController;

    /// <summary>
    /// コマンドオブジェクト
    /// </summary>
    private MenuSceneCommand command;

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void OnAwake()
    {
        this.viewModel = new MenuSceneViewModel();
        this.command = new MenuSceneCommand(viewModel);

        // The view must receive the command before any button tap, because its handlers call the
        // command directly.
        this.view.Init(this.command);

        listSlideController.AttachToChildWithDelay();
        listSlideController.StartTransition(null);

        // BGM再生開始
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayHome);
    }

    protected override void OnEscape()
    {
        command.GoToHome();
    }
}
