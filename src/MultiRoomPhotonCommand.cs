/*
 * Connects the multiplayer room to Photon. Initialize snapshots the room properties and subscribes
 * to service events. Player join, leave and property events are turned into MultiRoomPlayer
 * objects, using the ready flag and chat text from custom properties, and passed to
 * MultiRoomCommand. The owner starts the quest by closing the room and sending an RPC, with the
 * start type and the host's character ids, to every client. Each client then runs the start
 * through MultiRoomCommand. Every exit path calls OnSceneTransition first, which runs only while
 * subscribed, unsubscribes and clears this player's ready and chat properties, before a scene is
 * chosen.
 */
using ExitGames.Client.Photon;
using Jackpot;
using Jalvezo.Common;
using Jalvezo.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MultiRoomPhotonCommand : MonoBehaviour
{
    /// <summary>プレイヤーのレディ状態を示すカスタムプロパティキー</summary>
    private const string PlayerPropertyReadyKey = "rdy";

    /// <summary>プレイヤーのチャット文言を示すカスタムプロキー</summary>
    private const string PlayerPropertyChatMessageKey = "cmsg";

    [SerializeField]
    private PhotonView photonView;

    private MultiRoomCommand roomCommand;
    private Jalvezo.Common.PhotonService photonService;
    /// <summary>
    /// Copied at Initialize, so the area, stage and difficulty are still available in GotoPrevScene
    /// after the room has been left.
    /// </summary>
    private PhotonRoomProperty currentRoomProperty;

    private bool isOwner;

    // クエスト開始が通知されていたらtrue
    private bool isStart;

    /// <summary>
    /// True between Subscribe and Unsubscribe; OnSceneTransition and OnDisable use it to clean up
    /// at most once.
    /// </summary>
    private bool isSubscribing;

    #region Public Method

    public void Initialize(MultiRoomCommand roomCommand, PhotonService photonService, bool isOwner)
    {
        this.roomCommand = roomCommand;
        this.photonService = photonService;
        currentRoomProperty = photonService.CurrentRoom.CreateRoomProperty();
        this.isOwner = isOwner;

        Subscribe();
    }

    public List<MultiRoomPlayer> GetRoomPlayers()
    {
        // Each Photon player becomes a MultiRoomPlayer whose ready flag and chat text come from
        // that player's custom properties.
        var players = new List<MultiRoomPlayer>(4);
        foreach (var player in photonService.PlayersInRoom)
        {
            var isReady = GetReadyFlag(player.customProperties);
            var chatMessage = GetChatMessage(player.customProperties);
            players.Add(new MultiRoomPlayer(player, isReady, chatMessage));
        }

        return players;
    }

    public void NotifyReady(bool isReady)
    {
        photonService.NotifyChangeMyselfProperty(new Hashtable {
            { PlayerPropertyReadyKey, isReady  }
        });
    }

    public void NotifyQuestStart()
    {
        // Only the owner may start, and the same method is also handed to StartQuest as a
        // callback, where it returns at once for other clients.
        if (!isOwner) { return; }

        // 開始する前にオープンフラグをfalseに
        NotifyRoomInvisible();

        // 開始前にホストの最終パーティを取得
        roomCommand.PreStart();
        var characterIds = roomCommand.GetCharacters().Select(chara => chara.StackId.ToString()).ToArray();
        var startType = roomCommand.GetStartType();
        // AllViaServer delivers the RPC to every client, the sender included, through the server;
        // the start type travels as a short and the stack ids travel as strings.
        photonView.RPC("OnNotifiedQuestStart", PhotonTargets.AllViaServer, (short)startType, characterIds);
    }

    public void NotifyCharacterUpdate(int partyPageId)
    {
        // Looks up the party whose page_id matches and publishes its first two characters and its
        // id as this player's properties.
        var party = User.Instance.Parties.First(pt => pt.page_id == partyPageId);
        var state = new PhotonPlayerProperty {
            Character1 = party.characters[0].ToMultiCharacter(),
            Character2 = party.characters[1].ToMultiCharacter(),
            PartyId = party.id
        };
        photonService.NotifyChangeMyselfProperty(state.Serialize());
    }

    public void LeaveRoom()
    {
        if (isOwner)
        {
            NotifyRoomInvisible();
        }

        // Cleanup runs before the room is left, so the cleared properties are sent while still in
        // the room, and no subscribed handler reacts to the leave itself.
        OnSceneTransition();
        GotoPrevScene();
    }

    public void SendChatMessage(string message)
    {
        var postParams = new Dictionary<string, object>
        {
            { "text", message }
        };
        // The message is published only when the NG-word check succeeds; an NG_WORD error opens a
        // notice whose close button closes the popup, and nothing is sent.
        ApiRequest.Call<Peldaria.NgWordCheckerResponse>(
            postParams
            , r_ =>
            {
                NotifyChatMessage(message);
            }
            , new Dictionary<Peldaria.ErrorCode, Action>
            {
                { Peldaria.ErrorCode.NG_WORD, () => NgWordErrorNotice.Open(NgWordErrorNotice.PopupType.Stackable, () => CustomStackPopupManager.Instance.Close(), "COMMON_NGWORD_ERROR_MESSAGE") }
            }
            , false
        );
    }

    #endregion

    #region Private Method

    private void GotoPrevScene()
    {
        // The destination is chosen after the leave completes: the owner disconnects and returns
        // to departure for the saved stage, a player who joined by room code (code above zero)
        // disconnects and goes to the map, and any other player stays connected and goes back to
        // the lobby with the current filter.
        photonService.LeaveRoom(() =>
        {
            // ホストが退出した場合は出発画面へ遷移
            if (isOwner)
            {
                photonService.Disconnect(() =>
                {
                    var param = QuestDepartureMultiSceneController.CreateParams(currentRoomProperty.AreaId, currentRoomProperty.StageId, currentRoomProperty.Difficulty);
                    SceneManager.ForceLoadWithMenuSet(SceneName.QuestDepartureMulti, param);
                });
            }
            // ルームコードで参照した場合はマップ画面へ遷移
            else if (photonService.CurrentRoomFilter.RoomCode > 0)
            {
                photonService.Disconnect(() =>
                {
                    SceneManager.ForceLoadWithMenuSet(SceneName.QuestMap, null);
                });
            }
            // ルームリスト経由の場合はリストに戻る
            else
            {
                var filter = PhotonService.Instance.CurrentRoomFilter;
                var sceneParam = QuestMultiLobbySceneController.CreateParams(filter);
                SceneManager.ForceLoadWithMenuSet(SceneName.QuestMultiLobby, sceneParam);
            }
        });
    }

    private void NotifyRoomInvisible()
    {
        if (isOwner)
        {
            // Setting open to false keeps new players from joining the room.
            photonService.CurrentRoom.open = false;
        }
    }

    private void NotifyChatMessage(string message)
    {
        photonService.NotifyChangeMyselfProperty(new Hashtable {
            { PlayerPropertyChatMessageKey, message  }
        });
    }

    /// <summary>
    /// レディフラグ取得
    /// </summary>
    private bool GetReadyFlag(Hashtable customProperties)
    {
        // A missing key reads as not ready.
        if (customProperties.ContainsKey(PlayerPropertyReadyKey))
        {
            return (bool)customProperties[PlayerPropertyReadyKey];
        }
        return false;
    }

    /// <summary>
    /// チャット文言取得
    /// </summary>
    private string GetChatMessage(Hashtable customProperties)
    {
        if (customProperties.ContainsKey(PlayerPropertyChatMessageKey))
        {
            var message = (string)customProperties[PlayerPropertyChatMessageKey];
            // An empty string is returned as null, so MultiRoomPlayer falls back to the profile
            // comment.
            return string.IsNullOrEmpty(message) ? null : message;
        }

        return null;
    }

    private void OnSceneTransition()
    {
        // ルーム画面未経由のケースを除外
        if (!isSubscribing) { return; }

        Unsubscribe();

        // カスタムプロパティの削除
        photonService.NotifyChangeMyselfProperty(new Hashtable {
            { PlayerPropertyReadyKey, null },
            { PlayerPropertyChatMessageKey, null }
        });
    }

    /// <summary>
    /// True when every id in the first set is also in the second; {1,2} against {2,1,3} gives true,
    /// and {1,4} against {1,2} gives false. Duplicates and extra ids in the second set make no
    /// difference.
    /// </summary>
    private bool ValidateCharacterIds(IEnumerable<long> ids1, IEnumerable<long> ids2)
    {
        return !ids1.Except(ids2).Any();
    }

    #endregion

    #region Subscribe

    private void Subscribe()
    {
        isSubscribing = true;
        photonService.OnPhotonPlayerConnectedEvent += OnEnteredPlayer;
        photonService.OnPhotonPlayerDisconnectedEvent += OnLeavedPlayer;
        photonService.OnPhotonPlayerPropertiesChangedEvent += OnChangedPlayerProperties;
        photonService.OnConnectionFailEvent += OnConnectionFailed;
        photonService.OnDisconnectedFromPhotonEvent += OnDisconnedtedFromPhoton;
        photonService.OnMasterClientSwitchedEvent += OnLeavedOwner;
    }

    private void Unsubscribe()
    {
        isSubscribing = false;
        photonService.OnPhotonPlayerConnectedEvent -= OnEnteredPlayer;
        photonService.OnPhotonPlayerDisconnectedEvent -= OnLeavedPlayer;
        photonService.OnPhotonPlayerPropertiesChangedEvent -= OnChangedPlayerProperties;
        photonService.OnConnectionFailEvent -= OnConnectionFailed;
        photonService.OnDisconnectedFromPhotonEvent -= OnDisconnedtedFromPhoton;
        photonService.OnMasterClientSwitchedEvent -= OnLeavedOwner;
    }
    #endregion

    #region RPCメソッド

    [PunRPC]
    private void OnNotifiedQuestStart(short startTypeValue, string[] characterIds)
    {
        // Set on every client, so pausing the app from now on disconnects it.
        isStart = true;

        var startType = (QuestMultiRoom.StartType)startTypeValue;
        // The strings are converted back to longs lazily, each time the validator runs.
        var ids = characterIds.Select(id => Convert.ToInt64(id));
        // StartQuest receives a validator that compares the host's ids with the current ones, this
        // class's start method, the cleanup step, and an error path that cleans up and shows a
        // toast that returns to the previous scene.
        roomCommand.StartQuest(startType,
                               currentCharacterIds => ValidateCharacterIds(ids, currentCharacterIds),
                               NotifyQuestStart,
                                OnSceneTransition,
                               () =>
                               {
                                   OnSceneTransition();

                                   var message = Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.CommonError, 1026);
                                   CustomStackPopupManager.Instance.OpenCommonToast(_ => GotoPrevScene()).Initialize(message);
                               });
    }

    #endregion

    #region イベントハンドラ

    private void OnEnteredPlayer(PhotonPlayer player)
    {
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayYes);
        // A newly joined player starts not ready and with no chat text.
        roomCommand.EntryPlayer(new MultiRoomPlayer(player, false));
    }

    private void OnLeavedPlayer(PhotonPlayer player)
    {
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayNo);

        var isReady = GetReadyFlag(player.customProperties);
        var chatMessage = GetChatMessage(player.customProperties);
        roomCommand.LeavePlayer(new MultiRoomPlayer(player, isReady, chatMessage));
    }

    private void OnChangedPlayerProperties(PhotonPlayer player, ExitGames.Client.Photon.Hashtable properties)
    {
        var isReady = GetReadyFlag(player.customProperties);
        var chatMessage = GetChatMessage(player.customProperties);
        // The properties argument is not used: the player's full custom properties are read again,
        // so ready and chat stay in sync.
        roomCommand.UpdatePlayer(new MultiRoomPlayer(player, isReady, chatMessage));
    }

    private void OnConnectionFailed(DisconnectCause cause)
    {
        // Handlers are removed and properties cleared before the toast appears; closing the toast
        // always loads the map, and the cause code is included in the message.
        OnSceneTransition();

        CustomStackPopupManager.Instance.OpenCommonToast(_ =>
        {
            SceneManager.ForceLoadWithMenuSet(SceneName.QuestMap, null);
        }).Initialize(Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.CommonError, (int)cause));
    }

    /// <summary>
    /// Treated as a connection failure with cause Exception.
    /// </summary>
    private void OnDisconnedtedFromPhoton()
    {
        // 接続失敗時と同じ
        OnConnectionFailed(DisconnectCause.Exception);
    }

    // Master Clientが入れ替わる = Ownerが退出
    private void OnLeavedOwner(PhotonPlayer player)
    {
        // A master client switch means the owner has left; because isOwner is false on this
        // client, GotoPrevScene sends it to the map or to the lobby.
        OnSceneTransition();

        var message = Peldaria.Localizer.Translate(DictionaryKeys.Quest.MultiDissolveRoom);
        CustomStackPopupManager.Instance.OpenCommonToast(_ => GotoPrevScene()).Initialize(message);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // The Photon message queue is held while the app is paused and resumed when it returns.
        photonService.IsMessageQueueRunning = !pauseStatus;

        // A pause after the quest start was notified stops the countdown and disconnects, then the
        // failure path runs.
        if (isStart && pauseStatus)
        {
            roomCommand.StopCountDown();
            photonService.Disconnect(() => { OnConnectionFailed(DisconnectCause.Exception); });
        }
    }

    private void OnDisable()
    {
        // 退出したのではなく、シーン遷移によって画面が無効化された場合
        if (isSubscribing)
        {
            OnSceneTransition();
            photonService.Disconnect(null);
        }
    }

    #endregion
}
