/*
 * Runs the chat screen as one cached prefab instance held in static state: Open loads and
 * initializes it the first time, later reactivates it, and OnCloseClick only hides it. Init builds
 * the ChatViewModel and ChatCommand, then connects if needed. SetupChat runs once a connection
 * exists: it registers talk and disconnect callbacks, initializes the world, invitation and direct
 * tabs, binds the connection state to the UI, and opens world chat or a direct chat with the user
 * passed to Open. Channel changes go through ChannelIdInputController and the command, and server
 * error codes are mapped to popups.
 */
using UnityEngine;
using System.Collections.Generic;
using Jackpot;
using Jackpot.Messaging;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

public class ChatViewController : MonoBehaviour
{
    private static readonly string ChatViewPrefab = "Default/Prefabs/UI/Chat/ChatView";
    private static readonly string MessageEditViewPrefab = "Default/Prefabs/UI/Chat/MessageEditView";

    /// <summary> ワールドチャットタブのインデックス </summary>
    private static readonly int WorldChatTabIndex = 0;
    /// <summary> お誘いチャットタブのインデックス </summary>
    private static readonly int InviteChatIndex = 1;
    /// <summary> ダイレクトチャットタブのインデックス </summary>
    private static readonly int DirectChatTabIndex = 2;

    public static bool IsOpen
    {
        get
        {
            // A hidden instance counts as closed, because OnCloseClick deactivates the screen
            // instead of destroying it.
            return instance != null && instance.activeSelf;
        }
    }

    [SerializeField] private WorldChatViewController worldChatView;
    [SerializeField] private InvitationChatViewController inviteChatView;
    [SerializeField] private DirectChatViewController directChatView;
    [SerializeField] private TabViewController tabView;
    [SerializeField] private UILabel channelLabel;
    [SerializeField] private ButtonAction reconnectButton;
    [SerializeField] private UILabel reconnectLabel;
    [SerializeField] private GameObject channelButton;
    [SerializeField] private GameObject inputArea;
    [SerializeField] private GameObject directInputArea;
    [SerializeField] private GameObject userListPagingButtonContainer;

    private static BaseSceneController baseScene;
    private ChatViewModel viewModel;
    private ChatCommand command;

    /// <summary>
    /// チャット入力欄(単行)のinput
    /// </summary>
    private SingleLineChatController singleLineChat;

    /// <summary>親要素 </summary>
    private static GameObject parentObject;
    /// <summary> インスタンスのキャッシュ </summary>
    private static GameObject instance;
    /// <summary> 開いた時点でダイレクトチャットの相手として選択されているユーザのID </summary>
    private static string selectedUserId;
    /// <summary> チャット画面が開いた時点でダイレクトチャットの相手がユーザが選択されていたかの判定 </summary>
    private static bool isUserSelected;

    private Jackpot.ILogger logger;

    /// <summary>
    /// OnApplicationQuit sets this flag so that OnDestroy skips its cleanup during application
    /// shutdown.
    /// </summary>
    private bool isQuitting = false;

    /// <summary> チャット画面を開く </summary>
    public static void Open(string userId = null, SingleLineChatController singleLineChat = null)
    {
        Open(null, userId, singleLineChat);
    }

    public static void Open(GameObject parent, string userId=null, SingleLineChatController singleLineChat = null)
    {
        // A null userId clears only the flag; the previous selectedUserId stays stored but is read
        // only while isUserSelected is true.
        if (userId == null)
        {
            isUserSelected = false;
        }
        else
        {
            selectedUserId = userId;
            isUserSelected = true;
        }

        // The prefab is loaded and initialized on the first open only, so the singleLineChat
        // argument takes effect on that call and is ignored when the screen is reopened.
        if (instance == null)
        {
            instance = Unity.LoadPrefab(ChatViewPrefab);

            var controller = instance.GetComponent<ChatViewController>();
            controller.Init(singleLineChat);
        }
        else if (!instance.gameObject.activeSelf)
        {
            // Reopening a hidden screen jumps to the direct tab only when a user was passed and
            // chat is connected; if the screen is already active, the new userId is stored but no
            // direct chat starts.
            instance.gameObject.SetActive(true);
            if (isUserSelected && ChatManager.Instance.IsConnected)
            {
                var controller = instance.GetComponent<ChatViewController>();
                controller.tabView.Activate(DirectChatTabIndex);
                controller.directChatView.StartDirectChat(selectedUserId);
            }
        }

        // 他の一部メニューから開かれた場合はGameObjectを子として付加する
        if (parent != null)
        {
            // The instance is attached under the given parent on every call that passes one,
            // reopens included.
            Unity.AddChild(parent, instance);
        }
    }

    public static void OnEscape()
    {
        if (instance != null)
        {
            // Escape is routed to the cached instance so that it can first leave an open direct
            // conversation.
            instance.GetComponent<ChatViewController>().OnClickEscape();
        }
    }

    public void OnCloseClick()
    {
        if (instance == null)
        {
            // 何か異常が発生しているので何もしない
            return;
        }
        // Hiding rather than destroying keeps the instance, its view model and its registered
        // callbacks, so the next Open reactivates the same screen.
        base.gameObject.SetActive(false);
    }

    public void OnInputAreaClick()
    {
        var channelId = string.Empty;
        // The world tab uses the current world channel and the direct tab uses the current direct
        // channel; the invitation tab, or any other index, leaves channelId as string.Empty.
        if (tabView.CurrentIndex == WorldChatTabIndex)
        {
            channelId = ChatManager.Instance.GetWorldChatChannel().Id;
        }
        else if (tabView.CurrentIndex == DirectChatTabIndex)
        {
            channelId = viewModel.CurrentDirectChannelId;
        }
        // channelId is captured before the popup opens, so switching tabs afterwards does not
        // change the channel the edit view posts to.
        CustomStackPopupManager.Instance.Open(MessageEditViewPrefab, (go) =>
        {
            go.GetComponent<MessageEditViewController>().Init(channelId, command);
        });
    }

    public void OnReconnectButtonClick()
    {
        // The state switches to Connecting first, which disables the reconnect button while the
        // attempt runs; success runs SetupChat again and failure goes to OnConnectError.
        command.UpdateConnectState(ChatConnectState.Connecting);
        ChatManager.Instance.Connect(SetupChat, OnConnectError);
    }

    public void OnChannelButtonClick()
    {
        ChannelIdInputController.Open((channelId) =>
        {
            // Entering the current world channel shows the same-room error and returns before
            // Close, so the ID input popup stays open.
            if (ChatManager.Instance.GetWorldChatChannel().Id == channelId)
            {
                OnSameWorldInviteChatError();
                return;
            }

            // On success the command hands back the id: the world channel is switched, both talk
            // tables are cleared, world chat is reopened with a new room label, and the
            // single-line chat text is refreshed.
            command.RequestChangeWorldChannel(channelId, (id) =>
            {
                ChatManager.Instance.ChangeWorldChatChannel(id);
                OnChannelChangeAction();
                command.OpenWorldChat(ChangeChannlButtonLabel);
                if (singleLineChat != null)
                {
                    singleLineChat.UpdateChatText();
                }
            }, GetOnErrorActionDict());
            // The input popup closes right after the request is sent, without waiting for its
            // result.
            ChannelIdInputController.Close();
        });
    }
    
    public static void OpenChatMaintenancePopup()
    {
        SystemPopup.Instance.Open(
            Localizer.Translate(DictionaryKeys.Chat.ErrorMaintenance),
            () =>
            {
                SystemPopup.Instance.Close();
            });
    }

    private Dictionary<ErrorCode, System.Action> GetOnErrorActionDict()
    {
        // A fresh dictionary is built on every call; CHAT_ERROR, CHAT_NO_WORLD_CHAT and
        // CHAT_NOT_ENOUGH_WORLD_CHAT share the generic system error popup.
        return new Dictionary<ErrorCode, System.Action>
        {
            { ErrorCode.CHAT_ERROR, OnChatSystemError},
            { ErrorCode.CHAT_NO_CHANNEL_EXISTS, OnChatNoChannelError},
            { ErrorCode.CHAT_NO_WORLD_CHAT, OnChatSystemError},
            { ErrorCode.CHAT_NOT_ENOUGH_WORLD_CHAT, OnChatSystemError},
            { ErrorCode.CHAT_MAINTENANCE, () =>
                {
                    // The maintenance flag is updated before the popup, so that later disconnect
                    // errors show the maintenance text.
                    ChatManager.Instance.OnMaintenanceFlagUpdate();
                    OpenChatMaintenancePopup();
                }
            }
        };
    }

    private void ChangeChannlButtonLabel(string channelId)
    {
        // The room label is the localized RoomNumber text filled with the channel id.
        channelLabel.text = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.RoomNumber, channelId);
    }

    private void OnChannelChangeAction()
    {
        // Both the world and the invitation tables are emptied because a channel change makes all
        // their loaded talks stale; both scroll bars are then reset to 1.0.
        ClearTable(worldChatView.TalkView.Table);
        ClearTable(inviteChatView.TalkView.Table);
        worldChatView.TalkView.ScrollBarValue = 1.0f;
        inviteChatView.TalkView.ScrollBarValue = 1.0f;
    }

    private void ClearTable(UITable table)
    {
        foreach(Transform child in table.transform)
        {
            // Unity's Destroy takes effect at the end of the frame, so the children stay in the
            // table until then.
            Destroy(child.gameObject);
        }
    }

    #region Setup
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="singleLineChat">チャット入力欄(単行)のinput</param>
    private void Init(SingleLineChatController singleLineChat)
    {
        logger = Jackpot.Logger.Get<ChatViewController>();

        // The view model must exist before the command, which is built around it.
        viewModel = new ChatViewModel();
        command = new ChatCommand(viewModel);
        this.singleLineChat = singleLineChat;

        // If chat is already connected, setup runs at once; otherwise SetupChat runs from
        // Connect's success callback and OnConnectError handles failure.
        if (ChatManager.Instance.IsConnected)
        {
            SetupChat();
        }
        else
        {
            ChatManager.Instance.Connect(SetupChat, OnConnectError);
        }
    }

    private void SetupChat()
    {
        // 表示用のコールバックを登録
        RegisterCallbacks();

        worldChatView.Init(viewModel, command);
        inviteChatView.Init(viewModel, command);
        directChatView.Init(viewModel, command, singleLineChat);

        // Binding here lets every later UpdateConnectState call on the command reshow the
        // reconnect button and input areas through OnConnectStateChanged.
        viewModel.State.Bind(OnConnectStateChanged);

        // ワールドチャットの画面を開く
        command.OpenWorldChat(ChangeChannlButtonLabel);

        // isUserSelected comes from the most recent Open call.
        if (isUserSelected == true)
        {
            // プロフィール画面から開かれた場合は該当ユーザが起点のダイレクトチャットを表示する
            tabView.Activate(DirectChatTabIndex);
            directChatView.StartDirectChat(selectedUserId);
        }
        else
        {
            // 「チャット」ボタン押下で開いた場合はワールドチャットを表示する
            tabView.Activate(WorldChatTabIndex);
        }
        
        // The state becomes Connected only after the direct-chat channels are synced; if
        // maintenance occurs, only the maintenance popup is shown and the state stays unchanged.
        ChatManager.Instance.SyncDirectChatChannels(() => {
                // 成功
                command.UpdateConnectState(ChatConnectState.Connected);
            },
            () => {
                // メンテナンス発生
                OpenChatMaintenancePopup();
            }
        );
    }

    private void OnConnectStateChanged(object sender, PropertyChangedEventArgs<ChatConnectState> e)
    {
        switch (e.NewValue)
        {
            // While connecting, the reconnect button is visible but disabled and shows the
            // connecting text; all input controls are hidden.
            case ChatConnectState.Connecting:
                reconnectButton.gameObject.SetActive(true);
                reconnectButton.Enabled = false;
                reconnectLabel.text = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.Connecting);
                channelButton.SetActive(false);
                inputArea.SetActive(false);
                directInputArea.SetActive(false);
                userListPagingButtonContainer.SetActive(false);
                break;
            case ChatConnectState.Connected:
                reconnectButton.gameObject.SetActive(false);
                channelButton.SetActive(true);
                // Each input area appears only when its tab's view is active in the hierarchy, so
                // only the current tab's input shows.
                inputArea.SetActive(worldChatView.gameObject.activeInHierarchy);
                directInputArea.SetActive(directChatView.gameObject.activeInHierarchy);
                userListPagingButtonContainer.SetActive(true);
                break;
            // Unlike Connecting, this state enables the reconnect button and labels it for a
            // manual retry.
            case ChatConnectState.Disconnected:
                reconnectButton.gameObject.SetActive(true);
                reconnectButton.Enabled = true;
                reconnectLabel.text = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.Reconnect);
                channelButton.SetActive(false);
                inputArea.SetActive(false);
                directInputArea.SetActive(false);
                userListPagingButtonContainer.SetActive(false);
                break;
        }
    }

    private void RegisterCallbacks()
    {
        // Registered in SetupChat and removed in OnDestroy, so the receive handlers live as long
        // as the connected screen does.
        command.AddReceiveTalksEvent();
        command.AddReceiveDisconnectedEvent();
    }

    private void RemoveCallbacks()
    {
        command.RemoveReceiveTalksEvent();
        command.RemoveReceiveDisconnectedEvent();
    }

    private void OnClickEscape()
    {
        // Escape first leaves an open direct conversation; only when none is open does it hide the
        // screen.
        if (directChatView.IsTalking)
        {
            directChatView.OnBackButtonClick();
            return;
        }
        OnCloseClick();
    }

    private void OnConnectError(MessagingError error)
    {
        // The UI is switched to Disconnected before the error popup, so the reconnect button is
        // usable once the popup is dismissed.
        command.UpdateConnectState(ChatConnectState.Disconnected);
        ChatErrorHandler.OnFailed(error);
    }

    /// <summary> 同じチャットルームを誘おうとした時のエラー </summary>
    private void OnSameWorldInviteChatError()
    {
        SystemPopup.Instance.Open(Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.ErrorSameRoom));
    }

    private void OnChatSystemError()
    {
        SystemPopup.Instance.Open(Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.ErrorChatSystem));
    }

    private void OnChatNoChannelError()
    {
        SystemPopup.Instance.Open(Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.ErrorNoRoom));
    }

    #endregion

    private void OnApplicationQuit()
    {
        // Unity calls OnApplicationQuit before destroying objects at shutdown, so this flag is
        // already set when OnDestroy runs.
        isQuitting = true;
    }

    private void OnDestroy()
    {
        // Outside of application quit and while still connected, the receive callbacks are removed
        // and the static cache is cleared, letting the next Open load a fresh prefab.
        if (isQuitting == false && ChatManager.Instance.IsConnected)
        {
            RemoveCallbacks();
            instance = null;
        }
    }
}
