/*
 * Scene controller for the multiplayer lobby room list. Before the scene loads, SceneLoadEvent
 * caches the room filter and connects to Photon, or re-filters rooms if already connected. Only
 * after that does it mark the scene ready to load, with the message queue paused. On start, the
 * cached filter is taken out of the cache and used to build the lobby command and view model, set
 * up the header, room list, footer and background, and subscribe to room list updates. Escape
 * unsubscribes and goes back; after the fade-out, Photon is disconnected unless the player has
 * entered a room.
 */
using System;
using Jackpot;
using Jalvezo.Common;

public class QuestMultiLobbySceneController : BaseSceneController
{
    const string LobbyHeaderInfoCacheKey = "QuestMultiLobbyHeaderInfo";

    [UnityEngine.SerializeField]
    MultiLobbyHeaderView headerView;

    [UnityEngine.SerializeField]
    MultiLobbyRoomListView roomListView;

    [UnityEngine.SerializeField]
    MultiLobbyFooterView footerView;

    [UnityEngine.SerializeField]
    QuestStageBgView bgView;

    MultiLobbyCommand lobbyCommand;

    public class SceneParameter : BaseSceneController.BaseParams
    {
        public PhotonRoomFilterProperty Filter { get; set; }
    }

    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        var param = args as SceneParameter;
        // The filter is stored in the application cache under a fixed key so OnStart in the loaded
        // scene can read it back.
        ApplicationCache.Instance.Set(LobbyHeaderInfoCacheKey, param.Filter);
        ConnectToPhotonLobby(param.Filter);
    }

    public static SceneParameter CreateParams(PhotonRoomFilterProperty filter)
    {
        return new SceneParameter() { Filter = filter };
    }

    static void ConnectToPhotonLobby(PhotonRoomFilterProperty filter)
    {
        // The lobby lists public rooms, so the filter's private flag is cleared before connecting
        // or filtering.
        filter.IsPrivate = false;

        if (!PhotonService.Instance.HasConnected) {
            PhotonService.Instance.Connect(filter, _ => LoadScene(), OnFailedConnect);
        }
        else {
            PhotonService.Instance.FilteringRooms(filter, LoadScene);
        }
    }

    static void OnFailedConnect(DisconnectCause cause)
    {
        // On connection failure, a toast shows the disconnect cause code and sends the player back
        // to the quest map once confirmed.
        Action onConfirm = () => SceneManager.ForceLoadWithMenuSet(SceneName.QuestMap);
        var message = Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.ConnectError, (int)cause);
        Toast.Open(message, onConfirm);
    }

    static void LoadScene()
    {
        // Photon message processing is paused while the scene loads, and OnAwake turns it back on.
        PhotonService.Instance.IsMessageQueueRunning = false;
        SceneManager.IsReadyLoad = true;
    }

    PhotonRoomFilterProperty GetRoomFilter()
    {
        // キャッシュがあれば取り出して削除して返す
        PhotonRoomFilterProperty cacheTmp = ApplicationCache.Instance.Get<PhotonRoomFilterProperty>(LobbyHeaderInfoCacheKey);
        // The entry is removed after reading, so each cached filter is used for one load only.
        ApplicationCache.Instance.Remove(LobbyHeaderInfoCacheKey);
        return cacheTmp;
    }

    protected override void OnAwake()
    {
        PhotonService.Instance.IsMessageQueueRunning = true;
        IsShowHeader = true;
        IsShowFooter = true;
    }

    protected override void OnStart()
    {
        PhotonRoomFilterProperty filter = GetRoomFilter();
        MultiLobbyViewModel LobbyVM = new MultiLobbyViewModel();
        lobbyCommand = new MultiLobbyCommand(filter.Difficulty, PhotonService.Instance, LobbyVM);

        var joinedRooms = PhotonService.Instance.RoomInfos;
        // Stage titles are shown on rows only when the filter names no stage, that is when StageId
        // is 0.
        var hasStageName = filter.StageId == 0;
        headerView.Initialize(filter.Title, filter.AreaId, filter.Difficulty, lobbyCommand);
        roomListView.Initialize(LobbyVM, lobbyCommand, hasStageName);
        footerView.Initialize(lobbyCommand);
        bgView.Initialize(filter.AreaId, filter.StageId, () => { SceneManager.IsReadyFadeIn = true; });
        // Current rooms are loaded before subscribing, so the list starts filled and then follows
        // updates.
        lobbyCommand.SetRoomList(joinedRooms);
        lobbyCommand.SubscribeRoomList();
    }

    protected override void OnEscape()
    { 
        lobbyCommand.UnsubscribeRoomList();
        lobbyCommand.GotoPrevScene();
    }

    protected override void OnEndFadeOut()
    {
        // マルチ一覧シーンから出るときに切断する.
        // 但し、マルチ一覧シーン中（つまり、photonが切断されていない時）にマルチトップから再ロードされた場合はOnEndFadeIn前に切断されることがあるので
        // photon.CurrentRoomがなくなっていることも確認する.
        if (PhotonService.Instance.HasConnected && PhotonService.Instance.CurrentRoom == null) {
            lobbyCommand.UnsubscribeRoomList();
            PhotonService.Instance.Disconnect();
        }
    }
}
