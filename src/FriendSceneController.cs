/*
 * Runs the friend menu scene. SceneLoadEvent stores any passed parameters in ApplicationCache
 * under this type's name. OnStart takes them back out and removes them, then gives the unread
 * friend request count and a new FriendCommand to the view before starting the list slide
 * transition.
 */
using Jalvezo.Common;
using UnityEngine;

public class FriendSceneController : BaseSceneController
{
    public class FriendSceneParams : BaseParams
    {
        public int UnreadFrinedRequestCount { get; set; }
    }

    [SerializeField]
    private ListSlideController listSlideController;

    [SerializeField]
    private FriendView view;

    private FriendCommand command;
    private System.Collections.Generic.Dictionary<string, System.Action> listItemActions;

    private static readonly string FriendSceneParamKey = typeof(FriendSceneController).ToString();

    public static void SceneLoadEvent(BaseSceneController.BaseParams param)
    {
        if (param != null)
        {
            // A parameter of another BaseParams type becomes null through `as` and is stored as
            // null.
            var friendSceneParams = param as FriendSceneParams;
            Jackpot.ApplicationCache.Instance.Set(FriendSceneParamKey, friendSceneParams);
        }

        SceneManager.IsReadyLoad = true;
    }

    public static FriendSceneParams CreateParams(int unreadFriendRequestCount)
    {
        return new FriendSceneParams
        {
            UnreadFrinedRequestCount = unreadFriendRequestCount
        };
    }

    protected override void OnAwake()
    {
        IsShowHeader = true;
        IsShowFooter = true;
    }

    protected override void OnStart()
    {
        var friendSceneParams = Jackpot.ApplicationCache.Instance.Get<FriendSceneParams>(FriendSceneParamKey, null);
        // Removed right after reading, so a later visit without parameters does not reuse an old
        // count.
        Jackpot.ApplicationCache.Instance.Remove(FriendSceneParamKey);

        command = new FriendCommand();
        // Missing parameters count as 0, which hides the request badge in FriendView.
        var count = friendSceneParams != null ? friendSceneParams.UnreadFrinedRequestCount : 0;
        view.Initialize(command, count);
        listSlideController.AttachToChildWithDelay();
        listSlideController.StartTransition(null);

        SceneManager.IsReadyFadeIn = true;
    }

    protected override void OnEscape()
    {
        view.OnClickBackButton();
    }
}
