/*
 * Runs the Facebook friends scene. Before the scene loads, SceneLoadEvent links the Facebook
 * account and, if that works, asks the server for the game persons linked to the friends' Facebook
 * ids; it marks the scene ready to load in both cases. OnStart creates the view model and command
 * and hands them to the view, which reads the persons response itself. When a profile modal
 * closes, OnResumeModal rebuilds the list from the persons response again, and the escape key goes
 * back to the friend scene.
 */
using Jalvezo.Common;
using Peldaria;
using Jalvezo.Utils;
using Jackpot;

/// <summary>
/// Facebook連携画面のコントローラーです。
/// </summary>
public class FacebookListSceneController : BaseSceneController
{
    [UnityEngine.SerializeField]
    private FacebookListView view;

    /// <summary>モデルクラスです。</summary>
    private FacebookListViewModel viewModel;

    /// <summary>コマンドクラスです。</summary>
    private FacebookListCommand command;

    /// <summary>ロガー</summary>
    private ILogger logger;

    /// <summary>各画面への遷移パラメータ。</summary>
    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        // If the link fails or returns no Facebook data, loading still continues, and the view
        // then shows the data link panel instead of the list.
        DataLinkUIManager.Instance.DirectLinkForEnterFacebookList(DataLinkResult =>
            {
                if (DataLinkResult.Error != DataLinkErrorType.None || DataLinkResult.Facebook == null)
                {
                    SceneManager.IsReadyLoad = true;
                    return;
                }

                ApiRequest.Call<FacebookPersonsResponse>(FacebookListUtil.CreateFacebookPersonsParam(),
                    (response) =>
                    {
                        // Only marks the scene ready; the response data is not passed on here.
                        SceneManager.IsReadyLoad = true;
                    });
            });
    }

    /// <summary>Awake後に呼ばれます。</summary>
    protected override void OnAwake()
    {
        this.logger = Logger.Get<FacebookListSceneController>();
        // This screen shows the footer but not the header.
        this.IsShowHeader = false;
        this.IsShowFooter = true;
        SceneManager.IsReadyFadeIn = true;
    }

    /// <summary>Start後に呼ばれます。</summary>
    protected override void OnStart()
    {
        this.viewModel = new FacebookListViewModel();
        this.command = new FacebookListCommand(viewModel);

        this.view.Initialize(this.viewModel, this.command);
    }

    /// <summary>フレンドリストへ戻った</summary>
    protected override void OnResumeModal()
    {
        // Reads the persons response again on return from a modal and rebuilds the list only when
        // one exists; either way fade-in is allowed.
        FacebookPersonsResponse facebookPersonsResponse =
            ApiResponseHelper.GetResponseInstance<FacebookPersonsResponse>(true);
        if (facebookPersonsResponse != null)
        {
            command.UpdateFriendList(
                FacebookListUtil.CreateLinkedFriends(facebookPersonsResponse));
        }

        SceneManager.IsReadyFadeIn = true;
    }

    protected override void OnEscape()
    {
        this.view.OnClickBackButton();
    }
}
