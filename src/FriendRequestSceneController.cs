using Jalvezo.Common;
using Jalvezo.Utils;
using Peldaria;
using UnityEngine;

/// <summary>
/// The friend requests sent to the player: the scene loads once the server has given the list, and
/// shows a row for each person who asked (a tap on a row opens their profile).
/// </summary>
public class FriendRequestSceneController : BaseSceneController
{
    private static readonly string ListItemPrefab = "Default/Prefabs/UI/Friend/FriendRequestListItem";

    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private UILabel noRequestLabel;

    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        ApiRequest.Call<FriendRequestListToMeResponse>(null, response =>
        {
            SceneManager.IsReadyLoad = true;
        });
    }

    protected override void OnAwake()
    {
        IsShowHeader = false;
        IsShowFooter = true;
    }

    protected override void OnStart()
    {
        var response = ApiResponseHelper.GetResponseInstance<FriendRequestListToMeResponse>(true);
        var requests = response != null ? response.friend_request_list : null;
        var count = requests == null ? 0 : requests.Count;
        noRequestLabel.gameObject.SetActive(count == 0);
        for (int i = 0; i < count; i++)
        {
            var row = Unity.LoadPrefab(ListItemPrefab);
            row.transform.parent = grid.transform;
            row.GetComponent<FriendListRowViewBase>().Initialize(requests[i].person);
        }
        grid.Reposition();
        SceneManager.IsReadyFadeIn = true;
    }

    protected override void OnEscape()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.Friend);
    }
}
