extern alias gameserver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using Jalvezo.Common;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Game.Tests
{
    [Collection("Engine")]
    public class MultiplayerTests : IDisposable
    {
        public MultiplayerTests() { Dispose(); }

        // A fresh engine, Photon client and cloud.
        public void Dispose()
        {
            EngineHost.Reset();
            PhotonNetwork.networkingPeer = new NetworkingPeer(null);
            PhotonNetwork.isMessageQueueRunning = true;
            Photon.PhotonCloud.Reset();
        }

        /// <summary>Boots to the quest map (a new account's party of three; multiplayer sends the first two).</summary>
        static gameserver::GameServer.Server LoggedIn()
        {
            var server = GameRun.StartServer();
            BootTests.BootToTheMenuSet(server);
            return server;
        }

        static PhotonRoomFilterProperty Stage1() { return new PhotonRoomFilterProperty { AreaId = 1, StageId = 1, Difficulty = Peldaria.DifficultyCode.normal }; }

        /// <summary>Another device's player: a person of the server (not this one) with this one's two characters.</summary>
        static Hashtable Friend(gameserver::GameServer.Server server)
        {
            var party = User.Instance.PersonInfo.CurrentParty;
            var friend = User.Instance.PersonInfo.ToMultiPerson();
            var account = server.State.Accounts[0];
            friend.Id = account.PersonId;
            var first = party.characters[1].ToMultiCharacter();
            var second = party.characters[0].ToMultiCharacter();
            first.StackId += 1000; // the friend's own characters
            second.StackId += 1000;
            return new PhotonPlayerProperty(friend, first, second, account.Parties[0].Id).Serialize();
        }

        /// <summary>A room for stage 1 hosted in the Photon cloud by another device's player.</summary>
        static string HostRoom(gameserver::GameServer.Server server, int roomCode, byte maxPlayers)
        {
            var person = User.Instance.PersonInfo;
            var filter = Stage1();
            var props = new PhotonRoomProperty(roomCode, filter.AreaId, filter.StageId, filter.Difficulty, false, "hi",
                new List<QuestBoostContent>(), person, person.CurrentParty.characters[1], new List<Peldaria.QuestEnemyGroupMaster>());
            var options = new RoomOptions { maxPlayers = maxPlayers, customRoomProperties = props.Serialize(), customRoomPropertiesForLobby = PhotonRoomProperty.PropertyKeysForRoom };
            return Photon.PhotonCloud.HostRoom("friend", options, Friend(server));
        }

        static void GotoLobby()
        {
            SceneManager.GotoSceneWithMenuSetAsync(SceneName.QuestMultiLobby, QuestMultiLobbySceneController.CreateParams(Stage1()));
            GameRun.Until(() => Application.loadedLevelName == "QuestMultiLobbyScene" && !FadeManager.Instance.IsFade);
        }

        [Fact]
        public void TheLobbyListsARoomOfTheCloudAndJoinsAndLeavesIt()
        {
            using (var server = LoggedIn())
            {
                string room = HostRoom(server, 4321, 4);
                GotoLobby();
                Assert.Equal("hi", BootTests.Label("RoomRowView(Clone)/comment"));

                // A row's tap joins the room and opens its scene with both members.
                GameRun.Tap("RoomRowView(Clone).OnTouchup");
                GameRun.Until(() => Application.loadedLevelName == "QuestMultiRoomScene" && !FadeManager.Instance.IsFade);
                Assert.Equal(room, PhotonNetwork.room.name);
                Assert.Equal(2, PhotonNetwork.room.playerCount);
                Assert.Equal("4321", BootTests.Label("roomId"));

                // The back button leaves it for the lobby, where the room is listed again with its host alone.
                GameRun.Tap("roomFooterView.OnBackBtn");
                GameRun.Until(() => Application.loadedLevelName == "QuestMultiLobbyScene" && !FadeManager.Instance.IsFade);
                Assert.False(PhotonNetwork.inRoom);
                Assert.Equal(1, Array.Find(PhotonNetwork.GetRoomList(), r => r.name == room).playerCount);
            }
        }

        /// <summary>The host's departure to a room that a friend's device joins, and the multi quest's start; returns the friend's actor ID.</summary>
        static int StartWithAFriend(gameserver::GameServer.Server server)
        {
            // Departure for a multi quest: the offer opens the room with its code, and the host is in it alone.
            SceneManager.GotoSceneWithMenuSetAsync(SceneName.QuestDepartureMulti, QuestDepartureMultiSceneController.CreateParams(1, 1, Peldaria.DifficultyCode.normal));
            GameRun.Until(() => Application.loadedLevelName == "QuestDepartureMultiScene" && !FadeManager.Instance.IsFade);
            GameRun.Tap("footerView.OnDepartureBtn");
            GameRun.Until(() => Application.loadedLevelName == "QuestMultiRoomScene" && !FadeManager.Instance.IsFade);
            var offer = server.State.Multi.Values.Single();
            Assert.Equal(offer.Code.ToString(), BootTests.Label("roomId"));
            Assert.True(PhotonNetwork.isMasterClient);

            // A friend's device joins; the host's start closes the room and runs the multi quest.
            int friend = Photon.PhotonCloud.JoinRoom(PhotonNetwork.room.name, "friend", Friend(server));
            GameRun.Until(() => PhotonNetwork.playerList.Length == 2);
            GameRun.Tap("roomFooterView.OnStartBtn");
            // The quest's loading screen stays up (syncing) until every player's scene has started.
            GameRun.Until(() => Application.loadedLevelName == "QuestMultiScene" && UnityEngine.Object.FindObjectOfType<QuestMultiSceneCtrl>() != null);
            Assert.True(offer.Started);
            Assert.Equal(2, PhotonNetwork.room.playerCount);
            Assert.False(PhotonNetwork.room.open);

            // The battle waits for every player's scene and start; the friend's device reports both.
            var view = UnityEngine.Object.FindObjectOfType<QuestMultiSceneCtrl>().gameObject.GetPhotonView();
            view.RPC("OnNotifySceneReady", PhotonTargets.All, friend);
            view.RPC("OnNotifyReadyToStart", PhotonTargets.All, friend);
            GameRun.Until(() => !FadeManager.Instance.IsFade && !string.IsNullOrEmpty(BootTests.Label("maxWaveLabel")));
            Assert.Equal(server.State.M.EnemyGroups(offer.Stage).Count.ToString(), BootTests.Label("maxWaveLabel"));

            return friend;
        }

        [Fact]
        public void AHostsRoomPlaysTheMultiQuestWithAFriendToItsClear()
        {
            using (var server = LoggedIn())
            {
                int friend = StartWithAFriend(server);
                var offer = server.State.Multi.Values.Single();

                // The host's turns go by its auto button; the friend's device starts each of its turns and attacks.
                var me = server.State.Person(User.Instance.PersonId);
                int coin = me.Coin, items;
                me.Items.TryGetValue(offer.Stage.DropItemId, out items);
                var puzzle = UnityEngine.Object.FindObjectOfType<QuestMultiPuzzleCtrl>();
                var puzzleView = puzzle.gameObject.GetPhotonView();
                // The friend's chat message shows in its balloon.
                puzzleView.RPC("ShowChatMessageRPC", PhotonTargets.AllBuffered, friend, "hello", false);
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.text == "hello" && l.gameObject.activeInHierarchy);
                int percent = 100; // the friend's auto attack rate (its rank's and its play's percent)
                GameRun.Tap("autoButton.OnClickButton");
                GameRun.Until(() =>
                {
                    if (Application.loadedLevelName == "QuestMultiScene" && puzzle.InTurn && !puzzle.isMyTurn && puzzle.netTimer.isWaitingTurnStart)
                    {
                        puzzleView.RPC("RecieveRPCCommand", PhotonTargets.AllBuffered, (byte)QuestMultiPuzzleCtrl.RPCCmd.NetTimerStart, null);
                        puzzleView.RPC("RecieveRPCCommand", PhotonTargets.AllBuffered, (byte)QuestMultiPuzzleCtrl.RPCCmd.StartAttackAuto, new object[] { percent });
                    }
                    return Application.loadedLevelName == "QuestResultScene";
                }, 60);

                // Every wave has fallen; the host's clear ended the multi quest on the server with its rewards.
                Assert.Equal(new[] { me.PersonId, server.State.Accounts[0].PersonId }, puzzle.ClearedPersonIds);
                Assert.True(offer.Ended);
                Assert.Equal(new[] { me.PersonId, server.State.Accounts[0].PersonId }, offer.Members);
                Assert.Equal(coin + offer.Stage.Coin, me.Coin);
                Assert.Equal(items + 1, me.Items[offer.Stage.DropItemId]);

                // Taps step through the result to the friend met there, whose button leads to the map.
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
        }

        [Fact]
        public void AFriendWhoseTurnNeverStartsIsKickedAndTheHostPlaysItsCharacters()
        {
            using (var server = LoggedIn())
            {
                StartWithAFriend(server);
                var puzzle = UnityEngine.Object.FindObjectOfType<QuestMultiPuzzleCtrl>();
                GameRun.Tap("autoButton.OnClickButton");

                // The friend's device never starts its turn: once the start timer runs out, the host kicks it.
                GameRun.Until(() => puzzle.turnOwnerList.All(p => p.isLocal), 60);
                Assert.Equal(1, PhotonNetwork.room.playerCount);
                Assert.Equal(new[] { User.Instance.PersonId }, puzzle.GetRemainPersonIds());
                // The host's auto attack plays the friend's characters' turns.
                GameRun.Until(() => puzzle.isMyTurn && puzzle.UnitCtrl.CharacterUnits.IndexOf(puzzle.UnitCtrl.GetCurrentTurnCharacter()) % 2 == 1 && puzzle.InTurn, 60);
                int hp = puzzle.EnemyCtrl.AllEnemies.SelectMany(w => w).Sum(e => e.Data.CurrentHP);
                GameRun.Until(() => puzzle.EnemyCtrl.AllEnemies.SelectMany(w => w).Sum(e => e.Data.CurrentHP) < hp, 30);
            }
        }

        [Fact]
        public void TheHostsRetireFailsTheMultiQuestOnTheServerAndReturnsToTheMap()
        {
            using (var server = LoggedIn())
            {
                StartWithAFriend(server);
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
            }
        }

        static string Toast()
        {
            GameRun.Until(() => GameObject.Find("Toast(Clone)") != null);
            return BootTests.Label("Toast(Clone)/message");
        }

        [Fact]
        public void AFullRoomOfTheListIsNotJoined()
        {
            using (var server = LoggedIn())
            {
                HostRoom(server, 4321, 1);
                GotoLobby();
                GameRun.Tap("RoomRowView(Clone).OnTouchup");
                Assert.Equal(Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.Full), Toast());
                Assert.False(PhotonNetwork.inRoom);
                Assert.Equal("QuestMultiLobbyScene", Application.loadedLevelName);
            }
        }

        [Fact]
        public void TheRoomIdInputTakesDigitsOnlyAndAnUnknownRoomIsNotFound()
        {
            using (var server = LoggedIn())
            {
                HostRoom(server, 4321, 4);
                GameRun.Tap("drawerView.OnIdInputButtonClick");
                GameRun.Until(() => UnityEngine.Object.FindObjectOfType<MultiIdInputController>() != null);
                var popup = UnityEngine.Object.FindObjectOfType<MultiIdInputController>();
                var input = popup.transform.Find("input").GetComponent<PwUIInput>();

                input.Value = "43a1";
                popup.OnClickOk();
                EngineHost.Run(30);
                Assert.False(PhotonNetwork.connected);

                input.Value = "1234";
                popup.OnClickOk();
                Assert.Equal(Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.NotFound), Toast());
                Assert.False(PhotonNetwork.connected);
            }
        }

        /// <summary>The WSNet endpoints of the server stand-in on an HttpListener at 127.0.0.1, on a free port.</summary>
        sealed class WsNetServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly int Port;

            public WsNetServer()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                listener.Start();
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch (Exception) { return; }
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            if (!WsNetEndpoints.TryHandle(ctx)) { ctx.Response.StatusCode = 404; ctx.Response.Close(); }
                        });
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { listener.Stop(); }
        }

        static NetworkingPeer NewWsNetPeer(string master)
        {
            // WsNetPeer is WSNet's own (internal) peer; it is a NetworkingPeer, driven here as PUN drives it.
            Type type = Type.GetType("WSNet.WsNetPeer, Game", true);
            var peer = (NetworkingPeer)Activator.CreateInstance(type, new object[] { null });
            peer.MasterServerAddress = master;
            peer.mAppId = "test";
            peer.CustomAuthenticationValues = new AuthenticationValues { UserId = "7", Token = "token" };
            return peer;
        }

        static void Pump(Func<bool> done, params NetworkingPeer[] peers)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                EngineHost.Step();
                foreach (var peer in peers) while (peer.DispatchIncomingCommands()) { }
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }

        [Fact]
        public void WsNetPeerGetsARoomFromTheLobbyAndTalksToItOverAWebSocket()
        {
            EngineHost.Reset();
            using (var server = new WsNetServer())
            {
                string master = "http://127.0.0.1:" + server.Port;
                var responses = new List<OperationResponse>();
                var events = new List<object[]>();
                PhotonNetwork.OnOperationResponseCall = r => responses.Add(r);
                PhotonNetwork.OnEventCall = (code, content, sender) => events.Add(new object[] { code, content, sender });

                // On the master server the lobby is HTTP: creating a game answers with the room's server and name.
                var host = NewWsNetPeer(master);
                host.Connect(master, "test");
                Pump(() => host.State == PeerState.JoinedLobby, host);
                host.OpCustom(OperationCode.CreateGame, new Dictionary<byte, object>(), true);
                Pump(() => responses.Count > 0, host);
                Assert.Equal(0, responses[0].ReturnCode);
                string address = (string)responses[0][ParameterCode.Address];
                string roomName = (string)responses[0][ParameterCode.RoomName];

                // The room itself is a WebSocket exchanging MsgPack messages: authenticate, join, raise an event.
                host.mRoomToGetInto = new Room(roomName, null);
                host.Connect(address, "test");
                Pump(() => host.State == PeerState.ConnectedToGameserver, host);
                var gameProps = new Hashtable { { GamePropertyKey.MaxPlayers, (byte)4 }, { ":rc", 1234 }, { "cm", new object[] { "hi", 3 } } };
                host.OpCustom(OperationCode.JoinGame, new Dictionary<byte, object> { { ParameterCode.GameProperties, gameProps } }, true);
                host.OpCustom(OperationCode.RaiseEvent, new Dictionary<byte, object> { { ParameterCode.Code, (byte)7 }, { ParameterCode.Data, "hello" }, { 246, (byte)1 } }, true);
                Pump(() => events.Exists(e => (byte)e[0] == 7), host);
                var raised = events.Find(e => (byte)e[0] == 7);
                Assert.Equal("hello", raised[1]);
                Assert.Equal(1, raised[2]);
                Assert.Equal(1, Convert.ToInt32(responses.Find(r => r.OperationCode == OperationCode.JoinGame)[ParameterCode.ActorNr]));

                // The socket drops; the peer reconnects silently with its key and the room goes on.
                host.GetType().GetMethod("TestReconnect").Invoke(host, null);
                Thread.Sleep(300);
                host.OpCustom(OperationCode.RaiseEvent, new Dictionary<byte, object> { { ParameterCode.Code, (byte)8 }, { ParameterCode.Data, "again" }, { 246, (byte)1 } }, true);
                Pump(() => events.Exists(e => (byte)e[0] == 8), host);

                // A second client in the lobby gets the room in its list, with its properties.
                var seeker = NewWsNetPeer(master);
                seeker.Connect(master, "test");
                Pump(() => Array.Exists(seeker.mGameListCopy, r => r.name == roomName), host, seeker);
                RoomInfo listed = Array.Find(seeker.mGameListCopy, r => r.name == roomName);
                Assert.Equal(1, listed.playerCount);
                Assert.Equal(4, listed.maxPlayers);
                Assert.Equal(1234, Convert.ToInt32(listed.customProperties[":rc"]));
                Assert.Equal(new object[] { "hi", 3 }, (object[])listed.customProperties["cm"]);
                // Joining it through the lobby answers with its server.
                responses.Clear();
                seeker.OpCustom(OperationCode.JoinGame, new Dictionary<byte, object> { { ParameterCode.RoomName, roomName } }, true);
                Pump(() => responses.Count > 0, seeker);
                Assert.Equal(0, responses[0].ReturnCode);
                Assert.Equal(address, responses[0][ParameterCode.Address]);

                host.State = PeerState.Disconnecting;
                host.Disconnect();
                Pump(() => host.State == PeerState.Disconnected, host, seeker);
                seeker.State = PeerState.Disconnecting;
                seeker.Disconnect();
                Pump(() => seeker.State == PeerState.Disconnected, seeker);
                PhotonNetwork.OnOperationResponseCall = null;
                PhotonNetwork.OnEventCall = null;
            }
        }
    }
}
