/*
 * One row of the chat share list: it shows a chat partner's thumbnail, name, rank and time since
 * the last message, and remembers the channel id. The send button passes that channel id to the
 * action given in Initialize, and a long press asks the server for the partner's simple profile
 * and shows it in a toast. SetUser must run before either handler so the user and channel are set.
 */
using System;
using System.Collections.Generic;
using Jackpot.Messaging;
using Jalvezo.Common;
using Jalvezo.Extensions;
using Jalvezo.Utils;
using Peldaria;
using UnityEngine;

public class ChatUserShareRowView : UnityEngine.MonoBehaviour
{
    const string PrefabPath = "Default/Prefabs/UI/QuestMultiRoom/ChatUserShareRow";

    [UnityEngine.SerializeField]
    SimpleCharacterThumbnailController thumbnail;
    [UnityEngine.SerializeField]
    UILabel personName;
    [UnityEngine.SerializeField]
    UILabel personLank;
    [UnityEngine.SerializeField]
    UILabel lastTalkedAtLabel;

    Action<string> sendAction;
    Jackpot.Messaging.User chatUser;
    string chId;

    /// <summary>
    /// Loads the row prefab and returns its component; the list view then parents it under its
    /// grid.
    /// </summary>
    public static ChatUserShareRowView Spawn()
    {
        var prefab = Unity.LoadPrefab(PrefabPath);
        return prefab.GetComponent<ChatUserShareRowView>();
    }

    public void Initialize(Action<string> sendAction)
    {
        this.sendAction = sendAction;
    }

    public void SetUser(Jackpot.Messaging.User chatUser, string chId, long lastTalkedAt)
    {
        this.chatUser = chatUser;
        this.chId = chId;
        InitView(chatUser, lastTalkedAt);
    }

    /// <summary>
    /// The profile API takes the ids as a JSON-encoded string in the person_ids field, here a
    /// one-element list holding the partner's id.
    /// </summary>
    public void OnLongPress()
    {
        List<String> personIds = new List<String>();
        personIds.Add(chatUser.UserId);
        string serializedUserIds = MiniJSON.Json.Serialize(personIds);

        Dictionary<string, object> dict = new Dictionary<string, object>(){
            { "person_ids", serializedUserIds },
        };

        ApiRequest.Call<PersonGetSimpleProfileResponse>(dict, responseDic => {
            var res = new PersonGetSimpleProfileResponse(responseDic);
            // Only the first returned person is shown, since the request asks for a single id.
            var simpleOther = res.persons[0];
            var toast = CustomStackPopupManager.Instance.OpenToast("Default/Prefabs/UI/Common/OtherPersonDetailToastView");
            var toastView = toast.GetComponent<OtherPersonDetailToastView>();
            toastView.Initialize(simpleOther.name, simpleOther.leader);
        });
    }

    public void OnSendBtn()
    {
        sendAction(chId);
    }

    void InitView(Jackpot.Messaging.User chatUser, long lastSentAt)
    {
        // Thumbnail data and rank come from the user's Info payload read through ChatUserInfo; the
        // name comes from the chat user itself.
        var chatUserInfo = new ChatUserInfo(chatUser.Info);
        thumbnail.SetData(chatUserInfo.CharaMasterId, chatUserInfo.JobMasterId, chatUserInfo.PreRegistration);
        personName.text = chatUser.Name;
        personLank.text = chatUserInfo.Rank.ToString();
        // A zero timestamp leaves the label blank instead of showing an elapsed time.
        lastTalkedAtLabel.text = lastSentAt != 0L ? DateUtil.ToElapsedTimeFormat(lastSentAt) : string.Empty;
    }
}
