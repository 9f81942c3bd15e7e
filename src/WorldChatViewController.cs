/*
 * Shows world chat talks in a list view and keeps it in step with the WorldTalks list on the chat
 * view model. When talks are added, it keeps those from the current world channel and asks
 * ChatManager for any posters whose user info is not held yet. It adds the talks to the list once
 * that request returns. Init must run before any talk change, because it binds the handler and
 * prepares the list. OnEnable and OnDisable switch the close and back buttons.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// ワールドチャット画面のView制御
/// </summary>
public class WorldChatViewController : MonoBehaviour
{
    /// <summary>
    /// トーク情報を持ったスクロールビュー
    /// </summary>
    [SerializeField]
    private TalkListViewController talkListView;

    /// <summary>
    /// 閉じるボタンのオブジェクト
    /// </summary>
    /// <remarks>再呼び出しの際に閉じるボタンになるので切り替えのために使用</remarks>
    [SerializeField]
    private GameObject closeButton;

    /// <summary>
    /// 戻るボタンのオブジェクト
    /// </summary>
    /// <remarks>再呼び出しの際に閉じるボタンになるので切り替えのために使用</remarks>
    [SerializeField]
    private GameObject backButton;

    /// <summary>
    /// モデルクラス
    /// </summary>
    private ChatViewModel viewModel;

    /// <summary>
    /// コマンドクラス
    /// </summary>
    private ChatCommand command;

    /// <summary>
    /// ロガー
    /// </summary>
    private Jackpot.ILogger logger;

    public TalkListViewController TalkView
    {
        get { return this.talkListView; }
    }

    /// <summary>
    /// 制御クラスの作成
    /// </summary>
    /// <param name="viewModel">モデルクラス</param>
    /// <param name="command">コマンドクラス</param>
    public void Init(ChatViewModel viewModel, ChatCommand command)
    {
        this.logger = Jackpot.Logger.Get<WorldChatViewController>();

        this.viewModel = viewModel;
        this.command = command;

        // ワールドチャットの情報が更新された通知を受ける
        this.viewModel.WorldTalks.Bind(this.OnTalksChanged);

        // リストを初期化
        this.talkListView.Init();

        // 未参加時のテキストを作成
        this.talkListView.InitWorldNoTalkLabel();
    }

    /// <summary>
    /// 発言変更時に呼ばれる処理
    /// </summary>
    /// <param name="sender">イベント発生元</param>
    /// <param name="e">データ値情報</param>
    private void OnTalksChanged(object sender, Jackpot.ListChangedEventArgs<Jackpot.Messaging.Talk> e)
    {
        // sender is the bound talk list, so the indexes in e refer to positions in it.
        var talks = sender as Jackpot.BindableList<Jackpot.Messaging.Talk>;

        // 会話リストセット
        if (talks.Count == 0)
        {
            this.talkListView.Add(talks.ToList());
        }

        var worldChat = ChatManager.Instance.GetWorldChatChannel();
        // Without a world channel, or with an empty channel id, nothing more is added, because
        // added talks are filtered by that id.
        if (worldChat == null || string.IsNullOrEmpty(worldChat.Id))
        {
            return;
        }

        // Only additions are handled here. Other kinds of change leave the list view as it is.
        if (e.Kind == Jackpot.ListChangedEventKind.Add)
        {
            // 追加されたトークのみ取り出す
            var addedTalks = e.Indexes.Select(i => talks[i])
                .Where(talk => talk.ChannelId == worldChat.Id)
                .ToList();

            // 既に保持しているユーザ情報を取り出す
            Dictionary<string, Jackpot.Messaging.User> userInfos = ChatManager.Instance.GetUsers();

            // ユーザ情報を取得する対象のIDの重複を除く
            // 通常の発言
            IEnumerable<string> normalUserIds = addedTalks
                .Where(talk => !userInfos.ContainsKey(talk.UserId))
                .Select(talk => talk.UserId);

            // 広告発言
            IEnumerable<string> autoPostingUserIds = addedTalks
                .Where(talk => talk.IsSystem)
                .Where(talk => talk.IsAutoPosting)
                .Where(talk => !userInfos.ContainsKey(talk.AutoPostingPersonId))
                .Select(talk => talk.AutoPostingPersonId);

            // Both groups are merged and de-duplicated. A user who posted several talks, or who is
            // both a poster and an auto-posting person, is requested only once.
            var targetUserIds = normalUserIds.Concat(autoPostingUserIds).Distinct().ToArray();

            if (targetUserIds.Length > 0)
            {
                // The talks are added inside the callback, after the user info request completes.
                ChatManager.Instance.RequestUserInfo(targetUserIds, users =>
                {
                    // 取得したユーザ情報を代入させてトークリストに追加
                    this.talkListView.Add(addedTalks);
                }, null);
            }
            else
            {
                // When every poster is already known, the talks are added at once.
                this.talkListView.Add(addedTalks);
            }
        }
    }

    /// <summary>
    /// 同じワールドチャットに入室していた場合のエラー通知
    /// </summary>
    private void OnSameWorldChatError()
    {
        SystemPopup.Instance.Open(Peldaria.Localizer.Translate(DictionaryKeys.Chat.ErrorSameRoom));
    }

    /// <summary>
    /// ワールドチャットに入室していない際発言時に呼ばれるエラー通知
    /// </summary>
    private void OnChatNoChannelError()
    {
        SystemPopup.Instance.Open(Peldaria.Localizer.Translate(DictionaryKeys.Chat.ErrorNoRoom));
    }

    /// <summary>
    /// 表示時に呼ばれる処理
    /// </summary>
    private void OnEnable()
    {
        // 閉じるボタンを表示し、戻るボタンを非表示にする
        this.closeButton.SetActive(true);
        // Showing the view always switches to the close button and hides the back button.
        this.backButton.SetActive(false);
    }

    /// <summary>
    /// 非表示時に呼ばれる処理
    /// </summary>
    private void OnDisable()
    {
        // 閉じるボタンと戻るボタンを両方非表示にする
        this.closeButton.SetActive(false);
        // Hiding the view hides both buttons.
        this.backButton.SetActive(false);
    }
}
