using System.Collections.Generic;
using Jackpot.Messaging;
using Jalvezo.Common;
using Peldaria;
using UnityEngine;

/// <summary>
/// A scrolling list of talks, newest at the bottom: one row a talk (the speaker's name and the
/// message; the support team for system talks), at most ChatConfig.MaxTalkListNum rows, and a line
/// shown while there is no talk.
/// </summary>
public class TalkListViewController : MonoBehaviour
{
    private static readonly string TalkRowPrefabPath = "Default/Prefabs/UI/Chat/TalkListItem";

    [SerializeField]
    private UITable table;

    [SerializeField]
    private UIScrollBar scrollBar;

    [SerializeField]
    private UILabel noTalkLabel;

    public UITable Table
    {
        get { return this.table; }
    }

    /// <summary>Where the list is scrolled, 0 (top) to 1 (bottom).</summary>
    public float ScrollBarValue
    {
        get { return this.scrollBar.value; }
        set { this.scrollBar.value = value; }
    }

    public void Init()
    {
        this.Clear();
    }

    public void InitWorldNoTalkLabel()
    {
        this.noTalkLabel.text = Localizer.Translate(DictionaryKeys.Chat.NoTalk);
    }

    public void InitDirectNoTalkLabel()
    {
        this.noTalkLabel.text = Localizer.Translate(DictionaryKeys.Chat.NoTalkWithFriend);
    }

    /// <summary>Removes every row.</summary>
    public void Clear()
    {
        foreach (Transform child in this.table.transform)
        {
            Destroy(child.gameObject);
        }
        this.noTalkLabel.gameObject.SetActive(true);
    }

    /// <summary>Adds a row for each talk and scrolls to the newest.</summary>
    public void Add(List<Talk> talks)
    {
        var users = ChatManager.Instance.GetUsers();
        foreach (var talk in talks)
        {
            var row = Jalvezo.Utils.Unity.LoadPrefab(TalkRowPrefabPath);
            Jalvezo.Utils.Unity.AddChild(this.table.gameObject, row);
            row.GetComponentInChildren<UILabel>(true).text = SpeakerName(talk, users) + "\n" + talk.Message; // (the list of a hidden tab too)
        }
        var rows = new List<Transform>();
        foreach (Transform child in this.table.transform)
        {
            rows.Add(child);
        }
        for (int i = 0; i < rows.Count - ChatConfig.MaxTalkListNum; i++)
        {
            Destroy(rows[i].gameObject);
        }
        this.noTalkLabel.gameObject.SetActive(rows.Count == 0);
        this.table.Reposition();
        this.ScrollBarValue = 1.0f;
    }

    private static string SpeakerName(Talk talk, Dictionary<string, Jackpot.Messaging.User> users)
    {
        if (talk.IsSystem && !talk.IsAutoPosting)
        {
            return Localizer.Translate(DictionaryKeys.Chat.MessageFromSupportTeam);
        }
        var userId = talk.IsAutoPosting ? talk.AutoPostingPersonId : talk.UserId;
        Jackpot.Messaging.User user;
        return users.TryGetValue(userId, out user) ? user.Name : string.Empty;
    }
}
