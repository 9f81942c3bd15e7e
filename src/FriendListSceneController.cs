/*
 * Runs the friend list scene. SceneLoadEvent fetches the list before load, OnStart wires a new
 * view model and command to the view and fills them from that response, and returning from a modal
 * fills them again. Instance is set in OnAwake so that rows can reach Command.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class FriendListSceneController : BaseSceneController
{
    public class FriendListSceneParam : BaseParams
    {
    }

    [SerializeField]
    private FriendListView view;

    public static FriendListSceneController Instance { get; set; }

    public FriendListViewModel ViewModel { get; set; }

    public FriendListCommand Command { get; set; }

    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        // Flags the scene ready only once the friend list arrives. OnStart then reads that
        // response back through ApiResponseHelper.
        ApiRequest.Call<GetFriendListResponse>(null, response =>
        {
           SceneManager.IsReadyLoad = true;
        });
    }

    protected override void OnAwake()
    {
        IsShowHeader = false;
        IsShowFooter = true;
        Instance = this;
    }

    protected override void OnStart()
    {
        ViewModel = new FriendListViewModel();
        Command = new FriendListCommand(ViewModel);

        // The bindings come before UpdateFriendListData so that the first data set reaches the
        // view. FriendList drives two handlers, one for the whole list and one for its rows.
        ViewModel.FriendCount.Bind(view.OnChangeFriendCount);
        ViewModel.FriendList.Bind(view.OnUpdateFriendList);
        ViewModel.FriendList.Bind(view.OnUpdateFriendListRow);

        view.Initialize();
        var commonParam = ApiResponseHelper.GetResponseInstance<GetFriendListResponse>(true);
        Command.UpdateFriendListData(commonParam.friend_list);

        SceneManager.IsReadyFadeIn = true;
    }

    protected override void OnResumeModal()
    {
        var param = ApiResponseHelper.GetResponseInstance<GetFriendListResponse>(true);
        // When no response is available, the list keeps its current data, but the fade-in is still
        // allowed.
        if (param != null)
        {
            Command.UpdateFriendListData(param.friend_list);
        }

        SceneManager.IsReadyFadeIn = true;
    }

    protected override void OnEscape()
    {
        view.OnClickBackButton();
    }
}
