/*
 * Wraps PUN's static PhotonNetwork in a singleton component that is created lazily. Read-only
 * properties forward its connection, lobby, room and player state. The operation methods check
 * that state first: they either answer the caller at once, disconnect and report failure, or build
 * a message object holding the callbacks and Execute it. Methods named after PUN callbacks receive
 * notifications and re-raise them as C# events. On first access, custom types are registered with
 * WSNet.Protocol under fixed byte codes.
 */
using Jalvezo.Common;
using ExitGames.Client.Photon;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using WSNet;

using MultiRoomParameter = Jalvezo.Common.MultiRoomParameter;

namespace Jalvezo.Common
{
    public class PhotonService : MonoBehaviour
    {
        public const int MaxRoomPlayerCount = 4;

        /// <summary>
        /// Upper bound sent with every room-list filter in SetRoomListFilter.
        /// </summary>
        public const int MaxRoomCount = 20;

        public static Uri LobbyUri;

        // PhotonRoom属性
        private static readonly PhotonRoomFilterProperty DefaultFilter = new PhotonRoomFilterProperty
        {
            RoomCode = 0
        };

        //インスタンス
        private static PhotonService instance;

        /// <summary>
        /// The first access creates the service on its own GameObject, which survives scene loads.
        /// Initialize runs once for each created instance and registers the custom serializers
        /// before any caller gets the instance.
        /// </summary>
        public static PhotonService Instance
        {
            get {
                if (instance == null) {
                    instance = new GameObject("PhotonService").AddComponent<PhotonService>();
                    instance.Initialize();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        //Photonに接続済かどうか
        public bool HasConnected
        {
            get { return PhotonNetwork.connected; }
        }

        //LoAPIのLobbyにいるかどうか
        public bool InLobby
        {
            get { return PhotonNetwork.insideLobby; }
        }

        //LoAPIのRoomにいるかどうか
        public bool InRoom
        {
            get { return PhotonNetwork.inRoom; }
        }

        public bool IsMessageQueueRunning
        {
            get { return PhotonNetwork.isMessageQueueRunning; }
            set { PhotonNetwork.isMessageQueueRunning = value; }
        }

        /// <summary>
        /// 割り当てられたプレイヤー情報
        /// </summary>
        public PhotonPlayer Myself
        {
            get { return PhotonNetwork.player; }
        }

        public IEnumerable<PhotonPlayer> PlayersInRoom
        {
            // Sorted by ascending player ID. The sort is deferred and runs each time the sequence
            // is enumerated.
            get { return PhotonNetwork.playerList.OrderBy(p => p.ID); }
        }

        public Room CurrentRoom
        {
            get { return PhotonNetwork.room; }
        }

        public RoomInfo[] RoomInfos
        {
            // Fetched from PhotonNetwork on every access.
            get { return PhotonNetwork.GetRoomList(); }
        }

        /// <summary>
        /// Set only by SetRoomListFilter.
        /// </summary>
        public PhotonRoomFilterProperty CurrentRoomFilter { get; private set; }


        //接続成功時
        public event Action OnConnectedToPhotonEvent = () => { };

        //接続失敗時
        public event Action<DisconnectCause> OnFailedToConnectToPhotonEvent = (a) => { };

        //中断時
        public event Action<DisconnectCause> OnConnectionFailEvent = (a) => { };

        //カスタム認証失敗
        public event Action<string> OnCustomAuthenticationFailedEvent = (string a) => { };

        //マスターサーバー接続成功時
        public event Action OnConnectedToMasterEvent = () => { };

        //ロビー入室時
        public event Action OnJoinedLobbyEvent = () => { };

        //切断完了時
        public event Action OnDisconnectedFromPhotonEvent = () => { };

        //PhotonCCを超えた時
        public event Action OnPhotonMaxCccuReachedEvent = () => { };

        //ロビー退場時
        public event Action OnLeftLobbyEvent = () => { };

        //RoomInfo更新時
        public event Action<RoomInfo[]> OnReceivedRoomListUpdateEvent = (RoomInfo[] a) => { };

        //フレンドリスト更新時
        public event Action OnUpdatedFriendListEvent = () => { };

        //ルーム作成成功時
        public event Action OnCreatedRoomEvent = () => { };

        //ルーム作成失敗時
        public event Action<object[]> OnPhotonCreateRoomFailedEvent = (object[] a) => { };

        //ルーム入室成功時
        public event Action OnJoinedRoomEvent = () => { };

        //ルーム入室失敗時
        public event Action<object[]> OnPhotonJoinRoomFailedEvent = (object[] a) => { };

        //ルームランダム入室失敗時
        public event Action<object[]> OnPhotonRandomJoinFailedEvent = (object[] a) => { };

        //ルーム退室時
        public event Action OnLeftRoomEvent = () => { };

        //プレイヤーが部屋に入った時
        public event Action<PhotonPlayer> OnPhotonPlayerConnectedEvent = (a) => { };

        //プレイヤーが部屋を出た時
        public event Action<PhotonPlayer> OnPhotonPlayerDisconnectedEvent = (a) => { };

        //マスタークライアントが変わった時
        public event Action<PhotonPlayer> OnMasterClientSwitchedEvent = (a) => { };

        //ルーム内のプレイヤーがネットワークオブジェクト(キャラ)を生成した時
        public event Action<PhotonMessageInfo> OnPhotonInstantiateEvent = (a) => { };

        //部屋のプロパティが変更された時
        public event Action<ExitGames.Client.Photon.Hashtable> OnPhotonCustomRoomPropertiesChangedEvent = (a) => { };

        //プレイヤーのプロパティが変更された時
        public event Action<PhotonPlayer, ExitGames.Client.Photon.Hashtable> OnPhotonPlayerPropertiesChangedEvent = (a, b) => { };

        //物の所有権移譲時
        public event Action<object[]> OnOwnershipRequestEvent = (object[] a) => { };

        //Webリクエスト発行時
        public event Action<OperationResponse> OnWebRpcResponseEvent = (a) => { };

        /// <summary>
        /// Photon接続処理
        /// 新規の切断及びエラーどちらの場合でもonFailedが実行される
        /// </summary>
        /// <param name="onSuccessed">成功した時のコールバック</param>
        /// <param name="onFailed">失敗のコールバック</param>
        public void Connect(Action onSuccessed, Action<DisconnectCause> onFailed)
        {
            // Uses DefaultFilter (RoomCode 0) and drops the room list that the success callback
            // receives.
            this.Connect(DefaultFilter
                , (RoomInfo[] _) => { onSuccessed(); }
                , onFailed);
        }

        public void Connect(PhotonRoomFilterProperty filter, Action<RoomInfo[]> onSuccessed, Action<DisconnectCause> onFailed)
        {
            // An existing connection is not reused. It is closed, then the attempt is reported as
            // failed with DisconnectCause.Exception, so the caller must call Connect again.
            if (this.HasConnected)
            {
                this.Disconnect(() => onFailed(DisconnectCause.Exception));
                return;
            }
            // The connection work is delegated to a message object that holds the filter and both
            // callbacks.
            var msg = new PhotonConnectMessage(filter, onSuccessed, onFailed);
            msg.Execute();
        }

        public void Disconnect(Action callback = null)
        {
            // When already disconnected, the callback runs synchronously; a null callback is
            // allowed.
            if (!this.HasConnected)
            {
                if (callback != null)
                {
                    callback();
                }

                return;
            }
            var msg = new PhotonDisconnectMessage(callback);
            msg.Execute();
        }

        public void CreateRoom(Peldaria.PrivatePerson owner, Peldaria.PartyCharacter titleChara, List<Peldaria.QuestEnemyGroupMaster> enemyGroupList, MultiRoomParameter roomParam, Action onSuccessed, Action<int> onFailed)
        {
            // When not connected, the call fails at once with code 1026 and leaves the connection
            // alone.
            if (!HasConnected)
            {
                onFailed(1026 /*E_1026*/);
                return;
            }

            // When connected but in a room or outside the lobby, the client disconnects first and
            // then reports 1026, so the caller ends up disconnected.
            if (InRoom || !InLobby)
            {
                Disconnect(() => onFailed(1026 /*E_1026*/));
                return;
            }
            var msg = new PhotonCreateRoomMessage(owner, titleChara, enemyGroupList, roomParam, onSuccessed, onFailed);
            msg.Execute();
        }

        public void FilteringRooms(PhotonRoomFilterProperty filter, Action callback)
        {
            // Outside the lobby no filtering happens, but the callback still runs, so the callback
            // alone does not show which case occurred.
            if (!InLobby)
            {
                callback();
                return;
            }
            var msg = new PhotonRoomFilterMessage(filter, callback);
            msg.Execute();
        }

        public void JoinRoom(RoomInfo room, Action onSuccessed, Action<int> onFailed)
        {
            // Same preconditions and 1026 handling as CreateRoom.
            if (!HasConnected)
            {
                onFailed(1026 /*E_1026*/);
                return;
            }

            if (InRoom || !InLobby)
            {
                Disconnect(() => onFailed(1026 /*E_1026*/));
                return;
            }
            var msg = new PhotonJoinRoomMessage(room, onSuccessed, onFailed);
            msg.Execute();
        }

        public void LeaveRoom(Action callback)
        {
            // When not connected or not in a room there is nothing to leave, so the callback runs
            // at once.
            if (!HasConnected)
            {
                callback();
                return;
            }
            if (!InRoom)
            {
                callback();
                return;
            }
            var msg = new PhotonLeaveRoomMessage(callback);
            msg.Execute();
        }

        /// <summary>
        /// 新規プロパティを通知する
        /// </summary>
        /// <param name="hashTable"></param>
        public void NotifyChangeMyselfProperty(ExitGames.Client.Photon.Hashtable hashTable)
        {
            this.Myself.SetCustomProperties(hashTable);
        }

        /// <summary>
        /// 新規ルームプロパティを通知する
        /// </summary>
        /// <param name="hashTable"></param>
        public void NotifyChangeRoomProperty(ExitGames.Client.Photon.Hashtable hashTable)
        {
            this.CurrentRoom.SetCustomProperties(hashTable);
        }

        public void SetRoomListFilter(PhotonRoomFilterProperty filter)
        {
            this.CurrentRoomFilter = filter;
            // CurrentRoomFilter is updated first; the filter is then serialized and sent along
            // with 0 and MaxRoomCount (20).
            PhotonNetwork.SetRoomListFilter(filter.Serialize(), 0, MaxRoomCount);
        }

        private static void RegisterSerializer<T>(byte code) where T : class, IPhotonSerializable, new()
        {
            // Binds type T to a byte code in WSNet.Protocol, using the generic Serialize and
            // Deserialize pair below.
            WSNet.Protocol.RegisterType(typeof(T), code, Serialize<T>, Deserialize<T>);
        }

        private static short Serialize<T>(System.IO.MemoryStream ms, object customObject) where T : IPhotonSerializable
        {
            var personCasted = (T)customObject;
            var pos = ms.Position;
            personCasted.Serialize(ms);
            // Returns the number of bytes written, measured as the change in stream position:
            // moving from 10 to 34 gives 24. The cast to short holds lengths only up to 32767.
            return (short)(ms.Position - pos);
        }

        private static object Deserialize<T>(System.IO.MemoryStream ms, short a) where T : class, IPhotonSerializable, new()
        {
            // The new() constraint lets a blank instance be built, which T.Deserialize then fills
            // from the stream.
            var customType = new T();
            customType.Deserialize(ms);
            return customType;
        }

        private void Initialize()
        {
            RegisterCustomType();
        }

        /// <summary>
        /// プロトコルを登録する
        /// </summary>
        private void RegisterCustomType()
        {
            // Codes 97 to 100 identify these types in serialized data, so every peer must register
            // the same type under the same code.
            RegisterSerializer<Peldaria.MultiCharacter>(97);
            RegisterSerializer<Peldaria.MultiPerson>(98);
            RegisterSerializer<Peldaria.QuestStageStartInfo>(99);
            RegisterSerializer<Peldaria.PersonQuestStageMission>(100);
        }

        /// <summary>
        /// From here on, each method is named after a PUN callback and only re-raises it as the
        /// matching event. Every event starts as an empty lambda, so raising one needs no null
        /// check.
        /// </summary>
        void OnConnectedToPhoton()
        {
            OnConnectedToPhotonEvent();
        }

        void OnLeftRoom()
        {
            OnLeftRoomEvent();
        }

        void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            OnMasterClientSwitchedEvent(newMasterClient);
        }

        void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            OnPhotonCreateRoomFailedEvent(codeAndMsg);
        }

        void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            OnPhotonJoinRoomFailedEvent(codeAndMsg);
        }

        void OnCreatedRoom()
        {
            OnCreatedRoomEvent();
        }

        void OnJoinedLobby()
        {
            OnJoinedLobbyEvent();
        }

        void OnLeftLobby()
        {
            OnLeftLobbyEvent();
        }

        void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            OnFailedToConnectToPhotonEvent(cause);
        }

        void OnConnectionFail(DisconnectCause cause)
        {
            OnConnectionFailEvent(cause);
        }

        void OnDisconnectedFromPhoton()
        {
            OnDisconnectedFromPhotonEvent();
        }

        void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            OnPhotonInstantiateEvent(info);
        }


        void OnReceivedRoomListUpdate()
        {
            // This callback carries no data, so the current room list is fetched and passed on.
            OnReceivedRoomListUpdateEvent(PhotonNetwork.GetRoomList());
        }

        void OnJoinedRoom()
        {
            OnJoinedRoomEvent();
        }

        void OnPhotonPlayerConnected(PhotonPlayer enteredPlayer)
        {
            OnPhotonPlayerConnectedEvent(enteredPlayer);
        }

        void OnPhotonPlayerDisconnected(PhotonPlayer exitedPlayer)
        {
            OnPhotonPlayerDisconnectedEvent(exitedPlayer);
        }

        void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            OnPhotonRandomJoinFailedEvent(codeAndMsg);
        }

        void OnConnectedToMaster()
        {
            OnConnectedToMasterEvent();
        }

        void OnPhotonMaxCccuReached()
        {
            OnPhotonMaxCccuReachedEvent();
        }

        void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
        {
            OnPhotonCustomRoomPropertiesChangedEvent(propertiesThatChanged);
        }

        void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
        {
            // The player is at index 0 and the changed properties at index 1. The as casts yield
            // null if either element has another type.
            var pp = playerAndUpdatedProps[0] as PhotonPlayer;
            var h = playerAndUpdatedProps[1] as ExitGames.Client.Photon.Hashtable;
            OnPhotonPlayerPropertiesChangedEvent(pp, h);
        }

        void OnUpdatedFriendList()
        {
            OnUpdatedFriendListEvent();
        }

        void OnCustomAuthenticationFailed(string debugMessage)
        {
            OnCustomAuthenticationFailedEvent(debugMessage);
        }

        void OnWebRpcResponse(OperationResponse response)
        {
            OnWebRpcResponseEvent(response);
        }

        void OnOwnershipRequest(object[] viewAndPlayer)
        {
            OnOwnershipRequestEvent(viewAndPlayer);
        }
    }
}
