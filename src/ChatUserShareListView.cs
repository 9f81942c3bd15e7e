/*
 * Shows the player's one-to-one chat channels as a paged popup list, newest conversation first,
 * twenty rows per page. Initialize subscribes to the chat manager's channel and user update
 * events, builds a fixed pool of row views, then runs the same refresh path the events use.
 * OnUpdatedChannel filters and sorts the channels, reloads the user table, resets the pager and
 * redraws the current page. Page changes from the pager go through TurnPage, which slices the
 * sorted list and fills or hides each pooled row. Subscriptions are removed in OnDisable, and
 * closing is handed to the caller's action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot.Messaging;
using Jalvezo.Common;
using Jalvezo.Extensions;
using Jalvezo.Utils;
using MiniJSON;

public class ChatUserShareListView : UnityEngine.MonoBehaviour
{
    public const string PrefabPath = "Default/Prefabs/UI/QuestMultiRoom/ChatUserShareListPopup";

    //一度に表示するプレイヤー数
    const int MaxRowCountPerPage = 20;
    //最初のページ番号
    const int StartPageNum = 1;

    [UnityEngine.SerializeField]
    ListPageController pager;
    [UnityEngine.SerializeField]
    UIGrid grid;

    /// <summary>
    /// Zero-based index of the first channel on the current page; page 1 starts at 0, page 3 at 40.
    /// </summary>
    private int CurrentStartIndex {
        get { return (currentPage - 1) * MaxRowCountPerPage; }
    }

    /// <summary>
    /// Exclusive end index, capped at the channel count; with 45 channels, page 3 ends at 45
    /// instead of 60.
    /// </summary>
    private int CurrentEndIndex {
        get { return UnityEngine.Mathf.Min(currentPage * MaxRowCountPerPage, directChannels.Count); }
    }

    /// <summary>
    /// One-based page number; it is kept across channel updates so a refresh redraws the same page.
    /// </summary>
    int currentPage;
    string myselfId;
    Action close;
    List<Jackpot.Messaging.Channel> directChannels;
    Dictionary<string, Jackpot.Messaging.User> users;
    List<ChatUserShareRowView> rowViews;

    public void Initialize(int myselfPersonId, Action<string> openTextBox, Action closeAction)
    {
        gameObject.SetActive(true);
        Subscribe();
        currentPage = StartPageNum;
        myselfId = myselfPersonId.ToString();
        close = closeAction;

        // SetRowViews indexes this pool up to MaxRowCountPerPage, so it must hold that many rows
        // before any page is drawn.
        rowViews = new List<ChatUserShareRowView>();
        SpawnRowViews(openTextBox);

        //表示ウィンドウを開いた時に会話数が増えているので更新する
        OnUpdatedChannel(ChatManager.Instance.GetChannels().Select(kvp => kvp.Value));
    }

    public void CloseBtn()
    {
        Close();
    }

    void Close()
    {
        close();
    }

    void SpawnRowViews(Action<string> openTextBox)
    {
        // Always builds 20 rows, however many channels exist; rows without a channel are hidden
        // later rather than removed.
        for (int i = 0; i < MaxRowCountPerPage; i++) {
            var row = ChatUserShareRowView.Spawn();
            row.Initialize(openTextBox);
            rowViews.Add(row);
            Unity.AddChild(grid.gameObject, row.gameObject);
        }

        grid.Reposition();
    }

    List<Channel> GetCurrentPageChannel()
    {
        var currentPageChannel = new List<Channel>(MaxRowCountPerPage);

        // Keeps the channels whose index falls in [start, end); page 2 of 45 channels keeps
        // indices 20 through 39.
        for (int i = 0; i < directChannels.Count; i++) {
            if (CurrentStartIndex <= i && i < CurrentEndIndex) {
                currentPageChannel.Add(directChannels[i]);
            }
        }

        return currentPageChannel;
    }

    void SetRowViews(List<Channel> currentPageChannel)
    {
        for (int i = 0; i < MaxRowCountPerPage; ++i) {
            if (i < currentPageChannel.Count) {
                var channel = currentPageChannel[i];
                // The partner is the first member id that differs from the player's own id, and
                // the partner's data is looked up in the user table.
                var chatUserId = channel.UserIds.First(id => id != myselfId);
                var chatUser = users[chatUserId];

                rowViews[i].gameObject.SetActive(true);
                rowViews[i].SetUser(chatUser, channel.Id, DateUtil.ToUnixTimeStamp(channel.LastTalkedTime));
                continue;
            }

            // Rows beyond the page's channels are hidden, so the last page of 45 channels shows
            // five rows.
            rowViews[i].gameObject.SetActive(false);
        }
    }

    void TurnPage(int currentPage)
    {
        this.currentPage = currentPage;
        SetRowViews(GetCurrentPageChannel());
    }

    void OnChangePageNum(int pageNum)
    {
        // Only pager-driven changes play the slide sound; refreshes from chat events call TurnPage
        // directly.
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);
        TurnPage(pageNum);
    }

    void Subscribe()
    {
        ChatManager.Instance.AddReceiveUpdateChannelInfoEvent(OnUpdatedChannel);
        ChatManager.Instance.AddReceiveUpdateUserInfoEvent(OnUpdatedUserInfo);
    }

    void Unsubscribe()
    {
        ChatManager.Instance.RemoveReceiveUpdateChannelInfoEvent(OnUpdatedChannel);
        ChatManager.Instance.RemoveReceiveUpdateUserInfoEvent(OnUpdatedUserInfo);
    }

    void OnUpdatedChannel(IEnumerable<Jackpot.Messaging.Channel> channels)
    {
        // Only ONE_TO_ONE channels are listed, sorted by last talk time with the most recent
        // first.
        directChannels = channels
            .Where(ch => ch.Type == ChannelType.ONE_TO_ONE)
            .OrderByDescending(ch => DateUtil.ToUnixTimeStamp(ch.LastTalkedTime))
            .ToList();

        // Users are reloaded before drawing because SetRowViews looks up each channel's partner in
        // this table.
        UpdateUsers();

        //会話数 / 表示数（1ページで表示する数）で総ページ数を算出する
        var pageCount = UnityEngine.Mathf.CeilToInt(directChannels.Count() / (float)MaxRowCountPerPage);
        // At least one page is always given to the pager: 0 channels gives 1 page, 41 channels
        // give ceil(2.05) = 3.
        pager.Init(UnityEngine.Mathf.Max(pageCount, 1), OnChangePageNum);
        //ページ数3を開いていた場合は、ページの総数が減ったときに3ページ目がなくなっているのでエラーになってしまう
        //そこで、再初期化されるときは更新前のpageから計算する
        TurnPage(currentPage);
    }

    /// <summary>
    /// The passed users are not used; the full table is re-read from the chat manager and the
    /// current page redrawn.
    /// </summary>
    void OnUpdatedUserInfo(IEnumerable<Jackpot.Messaging.User> users)
    {
        UpdateUsers();
        TurnPage(currentPage);
    }

    void UpdateUsers()
    {
        // A new dictionary is built from the manager's users on each call, so the view keeps its
        // own table.
        users = new Dictionary<string, Jackpot.Messaging.User>(ChatManager.Instance.GetUsers());
    }

    /// <summary>
    /// Handlers are removed whenever the popup is disabled; Initialize subscribes again when it is
    /// reopened.
    /// </summary>
    void OnDisable() 
    {
        Unsubscribe();
    }
}
