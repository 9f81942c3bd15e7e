/*
 * Validates a typed player ID and, if it passes, asks the server for that player's profile and
 * moves to the search result scene. Each rejected input, and a not-found error, ends in a popup
 * whose one OK button closes it. These popup texts are shown as written, not passed through
 * Localizer.
 */
using Jalvezo.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤーIDから検索のポップアップにおける操作すべてを記載
/// </summary>
public class FriendCommand
{
    /// <summary>
    /// プレイヤーIDから検索における、ポップアップのメッセージ一覧
    /// </summary>
    private static readonly string PopupMessageInputId = "IDを入力してください";
    private static readonly string PopupMessageOverTextCount = "入力文字が多すぎます";
    private static readonly string PopupMessageNumberOnly = "数字のみ入力できます";
    private static readonly string PopupMessageYourId = "検索したIDはあなたのIDです";

    /// <summary>
    /// プレイヤーIDから検索処理
    /// </summary>
    /// <param name="enteredId"> 入力されたプレイヤーID</param>
    public void RequestSearchPersonById(string enteredId)
    {
        // The checks run in a fixed order and stop at the first failure: null, more than 9
        // characters, not an int, then equal to the player's own ID.
        if (enteredId == null)
        {
            OpenPopupMessage(PopupMessageInputId);
            return;
        }

        // Nine characters keep any digit string within int range. For example, "1234567890" (10
        // characters) stops here before parsing.
        if (enteredId.Length > 9)
        {
            OpenPopupMessage(PopupMessageOverTextCount);
            return;
        }

        int enteredIntId = 0;
        // An empty string passes the two checks above and fails here, so it gets the numbers-only
        // message rather than the input-ID one. int.TryParse also accepts a leading sign and
        // surrounding spaces.
        bool tryConvertInt = int.TryParse(enteredId, out enteredIntId);
        if (tryConvertInt == false)
        {
            OpenPopupMessage(PopupMessageNumberOnly);
            return;
        }

        // Compares text, so it matches only the exact form that int.ToString gives; "0123" is not
        // equal to "123".
        if (enteredId == GetPlayerId())
        {
            OpenPopupMessage(PopupMessageYourId);
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object> { { "person_id", (int)enteredIntId } };

        // On success, the response becomes a PersonGetProfileResponse, and its person and
        // friend_status go to the search result scene. Only PERSON_ID_NOT_FOUND gets a custom
        // handler here.
        ApiRequest.Call<Peldaria.PersonGetProfileResponse>(param, response =>
        {
            var profileResponse = new Peldaria.PersonGetProfileResponse(response);

            var m_ProfileParam = new FriendSearchResultSceneController.FriendSearchResultSceneParam(profileResponse.person, profileResponse.friend_status);
            SceneManager.GotoSceneWithMenuSet(SceneName.FriendSearchResult, m_ProfileParam);
        },
        new Dictionary<Peldaria.ErrorCode, Action>
        {
            {Peldaria.ErrorCode.PERSON_ID_NOT_FOUND, () => {OpenPopupMessage("検索したIDは存在しません"); }},
        });
    }

    /// <summary>
    /// 自分のプレイヤーID取得
    /// </summary>
    /// <returns> プレイヤーID </returns>
    public string GetPlayerId()
    {
        int PlayerIdStorage = 0;

        PlayerIdStorage = User.Instance.PersonInfo.id;
        return PlayerIdStorage.ToString();
    }

    /// <summary>
    /// ポップアップメッセージ表示
    /// </summary>
    /// <param name="message"> 何か問題が発生した際のメッセージ</param>
    private void OpenPopupMessage(string message)
    {
        CustomStackPopupManager.Instance.OpenCommonPopup()
        .Initialize(
            message,
            new PopupButton("OK", () => CustomStackPopupManager.Instance.Close())
        );
    }
}
