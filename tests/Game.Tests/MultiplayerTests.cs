extern alias gameserver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using Jalvezo.Common;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Game.Tests
{
    // Two devices meet through the server stand-in's WSNet lobby and rooms: this one played through the
    // player's commands, the friend's (the server's first account) as its PUN layer over its own WsNetPeer,
    // doing what that device's game sends.
    [Collection("Engine")]
    public class MultiplayerTests : IDisposable
    {
        gameserver::GameServer.Server server;
        readonly List<NetworkingPeer> devices = new List<NetworkingPeer>();

        public MultiplayerTests() { Dispose(); }

        // Both devices leave their rooms before the server stops (its WSNet rooms are the process's); then a
        // fresh engine and Photon client (the game's peer, as PUN makes it).
        public void Dispose()
        {
            PhotonNetwork.Disconnect();
            foreach (var device in devices) device.LeaveAndDisconnect();
            if (server != null) { Thread.Sleep(300); server.Dispose(); }
            EngineHost.Reset();
            PhotonNetwork.networkingPeer = NewPeer();
            PhotonNetwork.isMessageQueueRunning = true;
        }

        static NetworkingPeer NewPeer()
        {
            return (NetworkingPeer)Activator.CreateInstance(Type.GetType("WSNet.WsNetPeer, Game", true), new object[] { null });
        }

        /// <summary>Boots to the quest map (a new account's party of three; multiplayer sends the first two).</summary>
        void LoggedIn()
        {
            server = GameRun.StartServer();
            BootTests.BootToTheMenuSet(server);
        }

        /// <summary>The friend's device: its peer dispatched every frame, as its PhotonHandler does.</summary>
        class Device : MonoBehaviour
        {
            public NetworkingPeer Peer;
            void Update() { while (Peer.DispatchIncomingCommands()) { } }
        }

        /// <summary>The friend on its device in the lobby of the login's WSNet server, listing the rooms of that code (all when 0).</summary>
        NetworkingPeer FriendInTheLobby(int roomCode = 0)
        {
            var account = server.State.Accounts[0];
            var party = User.Instance.PersonInfo.CurrentParty;
            var person = User.Instance.PersonInfo.ToMultiPerson();
            person.Id = account.PersonId;
            var first = party.characters[1].ToMultiCharacter();
            var second = party.characters[0].ToMultiCharacter();
            first.StackId += 1000; // the friend's own characters
            second.StackId += 1000;
            var peer = NewPeer();
            devices.Add(peer);
            var service = PhotonService.Instance; // the game's types registered with the protocol, as on the friend's device
            peer.CustomAuthenticationValues = new AuthenticationValues { UserId = account.PersonId.ToString(), Token = "friend" };
            peer.mLocalActor.name = account.Name;
            peer.mLocalActor.SetCustomProperties(new PhotonPlayerProperty(person, first, second, account.Parties[0].Id).Serialize());
            if (roomCode > 0) peer.SetRoomListFilter(new PhotonRoomFilterProperty { RoomCode = roomCode }.Serialize(), 0, 20);
            var device = new GameObject("friend's device");
            UnityEngine.Object.DontDestroyOnLoad(device);
            device.AddComponent<Device>().Peer = peer;
            var lobby = PhotonService.LobbyUri;
            peer.ConnectToMaster(lobby.Scheme + "://" + lobby.Host + ":" + lobby.Port, "friend");
            GameRun.Until(() => peer.State == PeerState.JoinedLobby);
            return peer;
        }

        /// <summary>A room for stage 1 made by the friend's device.</summary>
        NetworkingPeer FriendsRoom(int roomCode, byte maxPlayers)
        {
            var friend = FriendInTheLobby();
            var person = User.Instance.PersonInfo;
            var props = new PhotonRoomProperty(roomCode, 1, 1, Peldaria.DifficultyCode.normal, false, "hi",
                new List<QuestBoostContent>(), person, person.CurrentParty.characters[1], new List<Peldaria.QuestEnemyGroupMaster>());
            friend.OpCreateGame(null, new RoomOptions { maxPlayers = maxPlayers, customRoomProperties = props.Serialize(), customRoomPropertiesForLobby = PhotonRoomProperty.PropertyKeysForRoom });
            GameRun.Until(() => friend.State == PeerState.Joined);
            return friend;
        }

        /// <summary>An RPC from the friend's device to the others in the room.</summary>
        static void Rpc(NetworkingPeer friend, string method, params object[] args)
        {
            friend.OpRaiseEvent(NetworkingPeer.RpcEvent, new object[] { method, args }, 0);
        }

        static void GotoLobby()
        {
            GameRun.Until(() => !UnityEngine.Object.FindObjectOfType<QuestMapView>().UnlockEffect.IsPlayingEffect);   // the stage buttons act after the map's effect
            GameRun.Tap("stageButtons0.OnStageClick");
            GameRun.Tap("bottomPopup.OnPartakeBtn");
            GameRun.Until(() => Application.loadedLevelName == "QuestMultiLobbyScene" && !FadeManager.Instance.IsFade);
        }

        [Fact]
        public void TheLobbyListsAFriendsRoomAndJoinsAndLeavesIt()
        {
            LoggedIn();
            string room = FriendsRoom(4321, 4).CurrentGame.name;
            GotoLobby();
            GameRun.Until(() => BootTests.Label("RoomRowView(Clone)/comment") == "hi");

            // A row's tap joins the room and opens its scene with both members.
            GameRun.Tap("RoomRowView(Clone).OnTouchup");
            GameRun.Until(() => Application.loadedLevelName == "QuestMultiRoomScene" && !FadeManager.Instance.IsFade);
            Assert.Equal(room, PhotonNetwork.room.name);
            Assert.Equal(2, PhotonNetwork.room.playerCount);
            Assert.Equal("4321", BootTests.Label("roomId"));
            Assert.True(GameRun.Shows("label  userName: " + server.State.Accounts[0].Name));

            // The back button leaves it for the lobby, where the room is listed again with its host alone.
            GameRun.Tap("roomFooterView.OnBackBtn");
            GameRun.Until(() => Application.loadedLevelName == "QuestMultiLobbyScene" && !FadeManager.Instance.IsFade);
            Assert.False(PhotonNetwork.inRoom);
            GameRun.Until(() => PhotonNetwork.GetRoomList().Any(r => r.name == room && r.playerCount == 1));
        }

        [Fact]
        public void TheLobbysListFollowsAListedRoomsPlayerCount()
        {
            LoggedIn();
            string room = FriendsRoom(4321, 4).CurrentGame.name;
            GotoLobby();
            GameRun.Until(() => PhotonNetwork.GetRoomList().Any(r => r.name == room && r.playerCount == 1));

            // A second device joins the listed room; the lobby's later polls list it with both players.
            var second = FriendInTheLobby();
            second.OpJoinRoom(room);
            GameRun.Until(() => second.State == PeerState.Joined);
            GameRun.Until(() => PhotonNetwork.GetRoomList().Any(r => r.name == room && r.playerCount == 2));
        }

        /// <summary>
        /// The host recruits from stage 1, the friend's device finds the room by its code in its lobby and
        /// joins it ready, the host starts, and the friend's device reports its scene and start; returns the friend.
        /// </summary>
        NetworkingPeer StartWithAFriend(int stageButton = 0)
        {
            GameRun.Tap("stageButtons" + stageButton + ".OnStageClick");
            GameRun.Tap("bottomPopup.OnRecruitBtn");
            GameRun.Tap("TutorialDialog(Clone).OnClickClose");   // the recruit's first dialog tutorial
            GameRun.Until(() => Application.loadedLevelName == "QuestDepartureMultiScene" && !FadeManager.Instance.IsFade);
            GameRun.Tap("footerView.OnDepartureBtn");
            GameRun.Until(() => Application.loadedLevelName == "QuestMultiRoomScene" && !FadeManager.Instance.IsFade);
            var offer = server.State.Multi.Values.Single();
            Assert.Equal(offer.Code.ToString(), BootTests.Label("roomId"));
            Assert.True(PhotonNetwork.isMasterClient);

            var friend = FriendInTheLobby(offer.Code);
            GameRun.Until(() => friend.mGameListCopy.Length == 1);
            friend.OpJoinRoom(friend.mGameListCopy[0].name);
            GameRun.Until(() => friend.State == PeerState.Joined && GameRun.Shows("label  userName: " + server.State.Accounts[0].Name));
            friend.mLocalActor.SetCustomProperties(new Hashtable { { "rdy", true } });
            GameRun.Until(() => PhotonNetwork.playerList.Any(p => true.Equals(p.customProperties["rdy"])));

            // The host's start closes the room and runs the multi quest; the battle waits for every player's scene and start.
            GameRun.Tap("roomFooterView.OnStartBtn");
            GameRun.Until(() => Application.loadedLevelName == "QuestMultiScene" && UnityEngine.Object.FindObjectOfType<QuestMultiSceneCtrl>() != null);
            Assert.True(offer.Started);
            Assert.False(PhotonNetwork.room.open);
            Rpc(friend, "OnNotifySceneReady", friend.mLocalActor.ID);
            Rpc(friend, "OnNotifyReadyToStart", friend.mLocalActor.ID);
            GameRun.Until(() => !FadeManager.Instance.IsFade && !string.IsNullOrEmpty(BootTests.Label("maxWaveLabel")));
            Assert.Equal(server.State.Masters.EnemyGroups(offer.Stage).Count.ToString(), BootTests.Label("maxWaveLabel"));
            return friend;
        }

        [Fact]
        public void AHostsRoomPlaysTheMultiQuestWithAFriendToItsClear()
        {
            LoggedIn();
            var friend = StartWithAFriend();
            var offer = server.State.Multi.Values.Single();
            var me = server.State.Person(User.Instance.PersonId);
            int coin = me.Coin, items;
            me.Items.TryGetValue(offer.Stage.DropItemId, out items);

            // The host's turns go by its auto button; the friend's device starts each of its turns and attacks,
            // and its attack reaches this board.
            var puzzle = UnityEngine.Object.FindObjectOfType<QuestMultiPuzzleCtrl>();
            GameRun.Tap("autoButton.OnClickButton");
            bool started = false;
            int friendsAttacks = 0;
            GameRun.Until(() =>
            {
                bool waiting = Application.loadedLevelName == "QuestMultiScene" && puzzle.InTurn && !puzzle.isMyTurn && puzzle.netTimer.isWaitingTurnStart;
                if (waiting && !started)
                {
                    Rpc(friend, "RecieveRPCCommand", (byte)QuestMultiPuzzleCtrl.RPCCmd.NetTimerStart, null);
                    Rpc(friend, "RecieveRPCCommand", (byte)QuestMultiPuzzleCtrl.RPCCmd.StartAttackAuto, new object[] { 100 });
                    friendsAttacks++;
                }
                started = waiting;
                return Application.loadedLevelName == "QuestResultScene";
            }, 90);
            Assert.True(friendsAttacks > 0);

            // Every wave has fallen; the host's clear is the server's, with its rewards.
            Assert.Equal(new[] { me.PersonId, server.State.Accounts[0].PersonId }, puzzle.ClearedPersonIds);
            Assert.Equal(new[] { me.PersonId, server.State.Accounts[0].PersonId }, offer.Members);
            Assert.Equal(new[] { me.PersonId }, offer.Cleared);
            Assert.Equal(coin + offer.Stage.Coin, me.Coin);
            Assert.Equal(items + 1, me.Items[offer.Stage.DropItemId]);

            // Taps step through the result to the friend met there, whose button leads back to the map.
            var result = UnityEngine.Object.FindObjectOfType<QuestResultSceneController>();
            for (int i = 0; i < 20 && result.State != QuestResultSceneController.ResultState.FriendRequest; i++)
            {
                EngineHost.Run(60);
                if (result.State != QuestResultSceneController.ResultState.FriendRequest) GameRun.Tap("QuestResultScene.OnClickScreen");
            }
            Assert.Equal(server.State.Accounts[0].Name, BootTests.Label("nameLabel"));
            GameRun.Until(() => GameObject.Find("requestButton") != null);   // the OK shows once the helpers' icons are done
            GameRun.Tap("friendRequestController.OnClickButton");
            GameRun.Until(() => Application.loadedLevelName == "QuestMapScene" && !FadeManager.Instance.IsFade);
            Assert.Equal(me.Coin.ToString(), BootTests.Label("coinLabel"));
        }

        [Fact]
        public void AFriendWhoseTurnNeverStartsIsKickedAndTheHostPlaysItsCharacters()
        {
            LoggedIn();
            NewUserTests.Cleared(server, server.State.LastLogin, 1);
            var friend = StartWithAFriend(1);   // the stage to lose, whose enemies live past the host's first turns
            var puzzle = UnityEngine.Object.FindObjectOfType<QuestMultiPuzzleCtrl>();
            GameRun.Tap("autoButton.OnClickButton");

            // The friend's device never starts its turn: once the start timer runs out, the host kicks it and its device leaves.
            GameRun.Until(() => puzzle.turnOwnerList.All(p => p.isLocal), 60);
            Assert.Equal(PeerState.Disconnected, friend.State);
            Assert.Equal(1, PhotonNetwork.room.playerCount);
            Assert.Equal(new[] { User.Instance.PersonId }, puzzle.GetRemainPersonIds());
            // The host's auto attack plays the friend's characters' turns.
            GameRun.Until(() => puzzle.isMyTurn && puzzle.UnitCtrl.CharacterUnits.IndexOf(puzzle.UnitCtrl.GetCurrentTurnCharacter()) % 2 == 1 && puzzle.InTurn, 60);
            int hp = puzzle.EnemyCtrl.AllEnemies.SelectMany(w => w).Sum(e => e.Data.CurrentHP);
            GameRun.Until(() => puzzle.EnemyCtrl.AllEnemies.SelectMany(w => w).Sum(e => e.Data.CurrentHP) < hp, 30);
        }

        [Fact]
        public void TheHostsRetireFailsTheMultiQuestOnTheServerAndReturnsToTheMap()
        {
            LoggedIn();
            var friend = StartWithAFriend();
            var offer = server.State.Multi.Values.Single();
            // On the host's turn, the pause popup's retire, confirmed, leaves the room and fails the quest on the server.
            var puzzle = UnityEngine.Object.FindObjectOfType<QuestMultiPuzzleCtrl>();
            GameRun.Until(() => puzzle.Wave == 1 && puzzle.isMyTurn && puzzle.InTurn, 60);
            GameRun.Tap("uiView.OnClickPause");
            GameRun.Tap("PausePopup(Clone).OnClickRetire");
            GameRun.Tap("StackableCommonPopup(Clone).OnClickRight");
            GameRun.Until(() => Application.loadedLevelName == "QuestMapScene" && !FadeManager.Instance.IsFade, 60);
            Assert.True(offer.Ended);
            Assert.False(PhotonNetwork.inRoom);
            // The friend's device sees the host leave at once.
            GameRun.Until(() => friend.mPlayerListCopy.Length == 1);
        }

        static string Toast()
        {
            GameRun.Until(() => GameObject.Find("Toast(Clone)") != null);
            return BootTests.Label("Toast(Clone)/message");
        }

        [Fact]
        public void AFullRoomOfTheListIsNotJoined()
        {
            LoggedIn();
            FriendsRoom(4321, 1);
            GotoLobby();
            GameRun.Tap("RoomRowView(Clone).OnTouchup");
            Assert.Equal(Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.Full), Toast());
            Assert.False(PhotonNetwork.inRoom);
            Assert.Equal("QuestMultiLobbyScene", Application.loadedLevelName);
        }

        /// <summary>A device whose Photon connection is refused: each connect ends in ExceptionOnConnect, as PUN reports it.</summary>
        class RefusingPeer : NetworkingPeer
        {
            bool connecting;
            public RefusingPeer() : base(null) { }
            public override bool Connect(string serverAddress, string applicationName) { connecting = true; return true; }
            public override void Disconnect() { OnStatusChanged(StatusCode.Disconnect); }
            public void SetRoomListFilter(Tuple<Hashtable, int, int> filter) { }   // the lobby's filter, which NetworkingPeer hands on
            public override bool DispatchIncomingCommands()
            {
                if (connecting) { connecting = false; OnStatusChanged(StatusCode.ExceptionOnConnect); }
                return false;
            }
        }

        [Fact]
        public void ARefusedConnectionShowsOneErrorToastAndALaterRecruitStillOpensItsRoom()
        {
            LoggedIn();
            // The lobby's connection is refused: one error toast, whose close leads back to the map.
            PhotonNetwork.networkingPeer = new RefusingPeer();
            GameRun.Until(() => !UnityEngine.Object.FindObjectOfType<QuestMapView>().UnlockEffect.IsPlayingEffect);
            GameRun.Tap("stageButtons0.OnStageClick");
            GameRun.Tap("bottomPopup.OnPartakeBtn");
            Assert.Equal(Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.ConnectError, (int)DisconnectCause.ExceptionOnConnect), Toast());
            var toasts = new HashSet<global::Toast>(UnityEngine.Object.FindObjectsOfType<global::Toast>());
            GameRun.Tap("Toast(Clone).OnClickScreen");
            GameRun.Until(() =>
            {
                toasts.UnionWith(UnityEngine.Object.FindObjectsOfType<global::Toast>());
                return Application.loadedLevelName == "QuestMapScene" && !FadeManager.Instance.IsFade && !global::Toast.IsShow;
            });
            Assert.Single(toasts);

            // Connected again, the recruit's connection creates its room and opens it: nothing of the refused
            // connect's success chain runs with it (which would pause Photon's messages for a scene load).
            PhotonNetwork.networkingPeer = NewPeer();
            GameRun.Until(() => !UnityEngine.Object.FindObjectOfType<QuestMapView>().UnlockEffect.IsPlayingEffect);
            GameRun.Tap("stageButtons0.OnStageClick");
            GameRun.Tap("bottomPopup.OnRecruitBtn");
            GameRun.Tap("TutorialDialog(Clone).OnClickClose");
            GameRun.Until(() => Application.loadedLevelName == "QuestDepartureMultiScene" && !FadeManager.Instance.IsFade);
            GameRun.Tap("footerView.OnDepartureBtn");
            GameRun.Until(() => Application.loadedLevelName == "QuestMultiRoomScene" && !FadeManager.Instance.IsFade);
            Assert.True(PhotonNetwork.inRoom);
        }

        [Fact]
        public void TheRoomIdInputTakesDigitsOnlyAnUnknownRoomIsNotFoundAndARoomsIdJoinsIt()
        {
            LoggedIn();
            string room = FriendsRoom(4321, 4).CurrentGame.name;
            GameRun.Tap("drawerView.OnIdInputButtonClick");
            GameRun.Until(() => GameObject.Find("MultiIdInputPopup(Clone)") != null);
            var input = GameObject.Find("MultiIdInputPopup(Clone)").GetComponentInChildren<PwUIInput>();

            input.value = "43a1";
            GameRun.Tap("MultiIdInputPopup(Clone).OnClickOk");
            EngineHost.Run(30);
            Assert.False(PhotonNetwork.connected);

            input.value = "1234";
            GameRun.Tap("MultiIdInputPopup(Clone).OnClickOk");
            Assert.Equal(Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.NotFound), Toast());
            Assert.False(PhotonNetwork.connected);

            GameRun.Tap("drawerView.OnIdInputButtonClick");
            GameRun.Until(() => GameObject.Find("MultiIdInputPopup(Clone)") != null);
            GameObject.Find("MultiIdInputPopup(Clone)").GetComponentInChildren<PwUIInput>().value = "4321";
            GameRun.Tap("MultiIdInputPopup(Clone).OnClickOk");
            GameRun.Until(() => Application.loadedLevelName == "QuestMultiRoomScene" && !FadeManager.Instance.IsFade);
            Assert.Equal(room, PhotonNetwork.room.name);
            Assert.Equal(2, PhotonNetwork.room.playerCount);
        }

        [Fact]
        public void WsNetPeerResumesItsRoomAfterTheSocketDrops()
        {
            LoggedIn();
            var events = new List<object[]>();
            PhotonNetwork.OnEventCall = (code, content, sender) => events.Add(new object[] { code, content, sender });
            var friend = FriendsRoom(4321, 4);

            // The socket drops; the peer reconnects silently with its key and the room goes on.
            friend.GetType().GetMethod("TestReconnect").Invoke(friend, null);
            Thread.Sleep(300);
            friend.OpRaiseEvent(8, "again", 1);
            GameRun.Until(() => events.Exists(e => (byte)e[0] == 8));
            Assert.Equal("again", events.Find(e => (byte)e[0] == 8)[1]);
            Assert.Equal(friend.mLocalActor.ID, events.Find(e => (byte)e[0] == 8)[2]);
            PhotonNetwork.OnEventCall = null;
        }
    }
}
