/*
 * Friend menu screen. It shows a capped unread request badge and leads to the friend list,
 * Facebook list and request scenes. It opens the ID search popup with the scene's FriendCommand,
 * and for invitations it fetches a URL from the server and opens the share popup with it.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class FriendView : MonoBehaviour
{
    /// <summary>
    /// Counts above this value are shown as this value, so the label never exceeds two digits.
    /// </summary>
    private const int MaxVisibleRequestCount = 99;

    [SerializeField]
    private UISprite friendRequestBadge;

    [SerializeField]
    private UILabel unreadFriendRequestCount;
    private FriendCommand command;

    public void Initialize(FriendCommand command, int unreadFriendRequestCount)
    {
        this.command = command;
        // Zero or a negative count hides the badge. For example, 150 shows "99" and 7 shows "7".
        if (unreadFriendRequestCount > 0)
        {
            friendRequestBadge.gameObject.SetActive(true);

            if (unreadFriendRequestCount > MaxVisibleRequestCount)
            {
                this.unreadFriendRequestCount.text = MaxVisibleRequestCount.ToString();
            }
            else
            {
                this.unreadFriendRequestCount.text = unreadFriendRequestCount.ToString();
            }
        }
        else
        {
            friendRequestBadge.gameObject.SetActive(false);
        }
    }

    public void OpenFriendList()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.FriendList);
    }

    public void OpenFacebookList()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.FacebookList);
    }

    public void OpenFriendRequest()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.FriendRequest);
    }


    /// <summary>
    /// 友達をプレイヤーから検索ボタン
    /// </summary>
    public void OpenFriendSearchMenu()
    {
        // The popup gets its command in the load callback, so it shares this scene's
        // FriendCommand; Initialize must have run first.
        CustomStackPopupManager.Instance.Open(
            @"Default/Prefabs/UI/Friend/FriendSearchPopup",
            (GameObject go) =>
        {
            var view = go.GetComponent<FriendSearchPopupView>();
            view.OnOpen(command);
        }
        );
    }

    public void OpenInvitationMenu()
    {
        FetchInvitationCode();
    }

    public void OnClickBackButton()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.Home);
    }

    private void FetchInvitationCode()
    {
        // Passes null both for the request parameters and for the error handlers.
        ApiRequest.Call<Peldaria.InvitationCreateUrlResponse>(
                null,
                (response) =>
                {
                    var model = new InvitationCreateUrlResponse(response);
                    var inviteUrl = model.invitation_url;
                    // An empty or missing URL ends here silently, with no popup or message.
                    if (string.IsNullOrEmpty(inviteUrl))
                    {
                        return;
                    }
                    else
                    {
                        this.OpenSocialPopup(inviteUrl);
                    }
                },
                null);
    }

    /// <summary>
    /// Social Network用のポップアップを表示する
    /// </summary>
    /// <param name="url">紹介URL</param>
    private void OpenSocialPopup(string url)
    {
        CustomPopup.Open(
            "Default/Prefabs/UI/Friend/SocialPopup",
            (GameObject obj) =>
            {
                // Init turns the server URL into the final invite URL before any share button is
                // used.
                obj.GetComponent<SocialPopup>().Init(url);
            },
            null,
            null);
    }
}
