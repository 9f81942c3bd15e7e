/*
 * Runs the networking peer's traffic over a WebSocket connection, with operations encoded as
 * MsgPack and sent through WsWebSocket. Connect builds the helper objects once and, unless
 * MessageFeeder.Connect reports that it has taken over, opens a socket to a room URL. Socket
 * messages and timeouts are put into a shared MessageQueue rather than handled at once, while
 * socket errors and closes are passed to the message feeder. The queue is drained one message per
 * DispatchIncomingCommands call, which turns each message into a Photon status, event or
 * operation-response callback. Status handling updates PeerState and starts or stops the room list
 * updater depending on whether the current server address is the master server address.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using WebSocketSharp;
using UnityEngine;
using MsgPack;
using Jackpot;
using System.IO;
using ErrorEventArgs = WebSocketSharp.ErrorEventArgs;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace WSNet
{
    /// <summary>
    /// The peer is a NetworkingPeer subclass that replaces its connect, disconnect, send and
    /// dispatch methods, so the base transport is not used for these calls.
    /// </summary>
    class WsNetPeer : NetworkingPeer
    {
        /// <summary>
        /// Loaded once, when the type is first used; Resources.Load returns null when no asset with
        /// that name exists, so this field can be null.
        /// </summary>
        static ServerSettings serverSettings = (ServerSettings)Resources.Load("PhotonServerSettings", typeof(ServerSettings));

        /// <summary>
        /// Null until Connect takes the socket branch. GetStatus, TestReconnect and RoundTripTime
        /// check for null; FetchServerTimestamp and the socket paths of OpCustom and Disconnect
        /// need it to be set.
        /// </summary>
        private WsWebSocket ws;

        /// <summary>
        /// The same queue is handed to RoomListUpdater and MessageFeeder, so their messages and
        /// socket messages are all delivered through DispatchIncomingCommands.
        /// </summary>
        private MessageQueue commandQueue;
        private RoomListUpdater roomListUpdater;
        private MessageFeeder messageFeeder;
        private BackgroundDetector backgroundDetector;
        private OutgoingMessageFilter outgoingMessageFilter;
        private IncomingMessageFilter incomingMessageFilter;

        private NetworkingPeer networkingPeer; // same as underlying

        /// <summary>
        /// Kept on the peer so that a filter set before Connect is applied when the room list
        /// updater is created there.
        /// </summary>
        private RoomFilter roomFilter;

        /// <summary>
        /// Each constructor passes its arguments to the base peer and then runs Initialize, so
        /// every peer gets a queue and a default room filter.
        /// </summary>
        public WsNetPeer(IPhotonPeerListener listener) : base(listener)
        {
            Initialize();
        }

        public WsNetPeer(IPhotonPeerListener listener, bool useTcp) : base(listener, useTcp)
        {
            Initialize();
        }

        public WsNetPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType) : base(listener, protocolType)
        {
            Initialize();
        }

        public void GetStatus(Dictionary<string, string> m)
        {
            if (ws != null)
            {
                ws.GetStatus(m);
            }
        }

        public void TestReconnect()
        {
            if (ws != null && PeerState == PeerStateValue.Connected)
            {
                ws.CloseForTestReconnect();
            }
        }

        /// <summary>
        /// The dispatcher and CustomTypes registration run here, before any connection exists.
        /// </summary>
        private void Initialize() {
            Jackpot.MainThreadDispatcher.Initialize();
            // The peer is itself the NetworkingPeer whose state and callbacks it drives.
            networkingPeer = (NetworkingPeer) this;
            commandQueue = new MessageQueue();

            roomFilter = new RoomFilter(null, 0, 20);

            CustomTypes.Register();
        }

        /// <summary>
        /// Helpers are created only the first time, so a later Connect (for example to a room
        /// server after the master) reuses the same updater, feeder, detector and filters. The
        /// method always returns true; PeerState becomes Connected only later, when a Connect
        /// status message is dispatched.
        /// </summary>
        public override bool Connect(string serverAddress, string applicationName) {

            string masterserverAddress = networkingPeer.MasterServerAddress;

            if (roomListUpdater == null) {
                roomListUpdater = new RoomListUpdater(networkingPeer, commandQueue, masterserverAddress);
                roomListUpdater.SetFilter(roomFilter);
            }

            if (messageFeeder == null) {
                messageFeeder = new MessageFeeder(networkingPeer, commandQueue, masterserverAddress);
            }

            if (backgroundDetector == null) {
                backgroundDetector = new BackgroundDetector(OnBackground, 60000);
            }

            if (outgoingMessageFilter == null) {
                outgoingMessageFilter = new OutgoingMessageFilter(networkingPeer);
            }

            if (incomingMessageFilter == null) {
                incomingMessageFilter = new IncomingMessageFilter();
            }

            base.ServerAddress = serverAddress;
            // A false result means the feeder did not handle this connection, so the peer opens
            // its own socket. The queue is cleared first so messages left from an earlier
            // connection are not dispatched.
            if (!messageFeeder.Connect(base.PeerState, base.ServerAddress, networkingPeer.MasterServerAddress)) {
                commandQueue.Clear();
                string url = String.Format("ws://{0}/room/{1}", serverAddress, networkingPeer.mRoomToGetInto.name);
                Debug.Log("Room URL: " + url);
                ws = new WsWebSocket(url);
                ws.OnOpen = OnOpen;
                ws.OnMessage = OnMessage;
                ws.OnError = OnError;
                ws.OnClose = OnClose;
                ws.OnTimeout = OnTimeout;
                ws.Connect();
            }
            base.PeerState = PeerStateValue.Connecting;
            return true;
        }

        /// <summary>
        /// Shared by both public Disconnect overloads. A true result from the feeder means it
        /// handled the disconnect and there is no socket to close. Requires Connect to have run
        /// first, because roomListUpdater is created there.
        /// </summary>
        private bool disconnect() {
            base.PeerState = PeerStateValue.Disconnecting;

            roomListUpdater.Stop();
            
            // Queues a Disconnect status so the listener hears about it through the normal
            // dispatch loop, where DispatchStatusCode also sets PeerState to Disconnected.
            if (networkingPeer.State == global::PeerState.Disconnecting) {
                Message m = Message.NewStatus((int)ExitGames.Client.Photon.StatusCode.Disconnect);
                commandQueue.Enqueue(m);
            }
         
            return messageFeeder.Disconnect(base.PeerState, base.ServerAddress, networkingPeer.MasterServerAddress);
        }


        /// <summary>
        /// Used by OnBackground to close the socket with a specific status code instead of the
        /// default one.
        /// </summary>
        public void Disconnect(CloseStatusCode code) {
            if (disconnect()) {
                return;
            }
            ws.Close(code);

        }

        public override void Disconnect() {
            if (disconnect()) {
                return;
            }
            ws.Close();
            
        }

        /// <summary>
        /// The filter is stored for future Connect calls and also forwarded right away when the
        /// updater already exists.
        /// </summary>
        public void SetRoomListFilter(RoomFilter filter) {
            roomFilter = filter;
            if (roomListUpdater != null) {
                roomListUpdater.SetFilter(filter);
            }
        }

        /// <summary>
        /// Handles at most one message per call. The return value says whether more are waiting:
        /// with three queued messages, the first call dequeues one and returns true because two
        /// remain. After a disconnect, the rest of the queue is thrown away and false is returned.
        /// </summary>
        public override bool DispatchIncomingCommands() {
            Message msg = commandQueue.Dequeue();
            bool more = (commandQueue.Count > 0);

            if (base.PeerState == PeerStateValue.Disconnected) {
                commandQueue.Clear();
                return false;
            }

            if (msg == null) {
                return more;
            }
            // The incoming filter sees every message before it is dispatched by type.
            this.incomingMessageFilter.Process(msg);
           

            switch (msg.Type) {
                case MessageType.Status:
                    // Enum.ToObject accepts any integer, so a code without a named member still
                    // becomes a StatusCode and falls to the default case of DispatchStatusCode.
                    ExitGames.Client.Photon.StatusCode code = (ExitGames.Client.Photon.StatusCode)Enum.ToObject(typeof(ExitGames.Client.Photon.StatusCode), msg.Code);
                    DispatchStatusCode(code);
                    break;
                case MessageType.Event:
                    byte eventCode = (byte)msg.Code;
                    DispatchEventCode(eventCode, msg.Parameters);
                    break;
                case MessageType.Response:
                    byte operationCode = (byte)msg.Code;
                    DispatchOperationCode(operationCode, msg.Parameters, msg.ReturnCode, msg.DebugMessage);
                    break;
                case MessageType.Timestamp:
                    // The 64-bit timestamp is truncated to int.
                    this.ServerTimeInMilliSeconds = (int)msg.Timestamp;
                    break;
                default:
                    Debug.LogError("unknown message type");
                    break;
            }
      
            return more;
        }

        public bool EstablishEncryption() {
            return true;
        }

        /// <summary>
        /// Goes straight to the socket, skipping the message feeder and the outgoing filter. A
        /// Timestamp message that arrives later is handled in DispatchIncomingCommands, where it
        /// sets ServerTimeInMilliSeconds.
        /// </summary>
        public override void FetchServerTimestamp() {
            MemoryStream ms = new MemoryStream();
            Message.NewTimestamp(0).WriteMsgpack(new MsgPackWriter(ms));
            ws.Send(ms.ToArray());
        }

        public override bool OpCustom(OperationRequest operationRequest, bool sendReliable, byte channelId, bool encrypt) {
            Debug.LogError("Not implemented yet");
            return true;
        }

        /// <summary>
        /// Both short overloads forward to the five-argument version with channel 0 and no
        /// encryption.
        /// </summary>
        public override bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable) {
            return OpCustom(customOpCode, customOpParameters, sendReliable, (byte)0, false);
        }

        /// <summary>
        /// On the socket path sendReliable, channelId and encrypt are not used, and the method
        /// always returns true.
        /// </summary>
        public override bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt) {

            // Intercept raise event
            if (messageFeeder.OpCustom(PeerState, ServerAddress, networkingPeer.MasterServerAddress, customOpCode, customOpParameters)) {
                return true;
            }

            // The outgoing filter runs PreProcess on the parameters before they are serialized and
            // PostProcess after the send; the parameters are encoded between these two calls.
            outgoingMessageFilter.PreProcess(customOpCode, customOpParameters);

            using (MemoryStream ms = new MemoryStream()) {
                Message.NewRequest(customOpCode, customOpParameters).WriteMsgpack(new MsgPackWriter(ms));
                ws.Send(ms.ToArray());
            }
            outgoingMessageFilter.PostProcess(customOpCode, customOpParameters);
            return true;
        }

        public override bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId) {
            return OpCustom(customOpCode, customOpParameters, sendReliable, channelId, false);
        }

        /// <summary>
        /// Truncates the socket's long RTT to int; returns 0 when there is no socket and, through
        /// WsWebSocket.Rtt, while a reconnect is in progress.
        /// </summary>
        public int RoundTripTime {
            get {
                if (ws != null)
                    return (int)(ws.Rtt);
                return 0;
            }
        }

        /// <summary>
        /// Floats, Vector2, Vector3 and Quaternion are compared within PhotonNetwork's
        /// synchronization precision settings. Arrays, Hashtables and Dictionary&lt;object,
        /// object&gt; are compared entry by entry with the same rule applied recursively; arrays
        /// must match in length and order, maps in count and keys. Any other value falls back to
        /// Equals. The branch is always chosen by the type of one.
        /// </summary>
        protected bool ObjectIsSameRecursivelyWithInprecision(object one, object two) {
            float af, bf;
            Vector2 av2, bv2;
            Vector3 av3, bv3;
            Quaternion aq, bq;

            if (one is float) {
                af = (float)one;
                bf = (float)two;
                if (af.AlmostEquals(bf, PhotonNetwork.precisionForFloatSynchronization)) {
                    return true;
                }
                return false;
            } else if (one is Vector2) {
                av2 = (Vector2)one;
                bv2 = (Vector2)two;

                if (av2.AlmostEquals(bv2, PhotonNetwork.precisionForVectorSynchronization)) {
                    return true;
                }
                return false;
            } else if (one is Vector3) {
                av3 = (Vector3)one;
                bv3 = (Vector3)two;

                if (av3.AlmostEquals(bv3, PhotonNetwork.precisionForVectorSynchronization)) {
                    return true;
                }
                return false;
            } else if (one is Quaternion) {
                aq = (Quaternion)one;
                bq = (Quaternion)two;
                if (aq.AlmostEquals(bq, PhotonNetwork.precisionForQuaternionSynchronization)) {
                    return true;
                }
                return false;
            } else if (one is Array) {
                Array aarr = one as Array;
                Array barr = two as Array;
                if (barr == null) {
                    return false;
                }
                if (aarr.Length != barr.Length) {
                    return false;
                }


                for (int i = 0; i < aarr.Length; ++i) {
                    if (!ObjectIsSameRecursivelyWithInprecision(aarr.GetValue(i), barr.GetValue(i))) {
                        return false;
                    }
                }
                return true;

            } else if (one is Hashtable) {
                Hashtable ah = one as Hashtable;
                Hashtable bh = two as Hashtable;
                if (bh == null) {
                    return false;
                }

                if (ah.Count != bh.Count) {
                    return false;
                }

                foreach (System.Collections.DictionaryEntry de in ah) {
                    if (!bh.ContainsKey(de.Key)) {
                        return false;
                    }
                    if (!ObjectIsSameRecursivelyWithInprecision(ah[de.Key], bh[de.Key])) {
                        return false;
                    }
                }
                return true;

            } else if (one is Dictionary<object, object>) {
                Dictionary<object, object> ah = one as Dictionary<object, object>;
                Dictionary<object, object> bh = two as Dictionary<object, object>;
                if (bh == null) {
                    return false;
                }

                if (ah.Count != bh.Count) {
                    return false;
                }

                foreach (KeyValuePair<object, object> kvp in ah) {
                    if (!bh.ContainsKey(kvp.Key)) {
                        return false;
                    }
                    if (!ObjectIsSameRecursivelyWithInprecision(ah[kvp.Key], bh[kvp.Key])) {
                        return false;
                    }
                }
                return true;

            } else {
                return one.Equals(two);
            }
        }

        /// <summary>
        /// Only Connect and Disconnect change PeerState here; other codes, such as
        /// TimeoutDisconnect, pass through with the state unchanged.
        /// </summary>
        private void DispatchStatusCode(ExitGames.Client.Photon.StatusCode code) {
            switch (code) {
                case ExitGames.Client.Photon.StatusCode.Connect:
                    base.PeerState = PeerStateValue.Connected;
                    break;
                case ExitGames.Client.Photon.StatusCode.Disconnect:
                    base.PeerState = PeerStateValue.Disconnected;
                    break;
                default:
                    break;
            }

            // The room list updater runs only while the peer is connected to the master address.
            // It is stopped when the peer connects to another address or disconnects, and left as
            // it is in any other state.
            if (base.PeerState == PeerStateValue.Connected && base.ServerAddress == networkingPeer.MasterServerAddress) {
                roomListUpdater.Start();
            } else if (base.PeerState == PeerStateValue.Connected && base.ServerAddress != networkingPeer.MasterServerAddress) {
                roomListUpdater.Stop();
            } else if (base.PeerState == PeerStateValue.Disconnected) {
                roomListUpdater.Stop();
            }
            
            networkingPeer.OnStatusChanged(code);
        }

        private void DispatchEventCode(byte code, Dictionary<byte, object> parameters) {
            // Event 100 is handled inside the peer and never reaches OnEvent: its parameter 100 is
            // stored in the outgoing filter, and the feeder is told that authorization is needed.
            if (code == 100) {
                outgoingMessageFilter.SetNonce((string)parameters[(byte)100]);
                messageFeeder.OnAuthorizationRequired();
            } else {
                EventData ev = new EventData();
                ev.Parameters = parameters;
                ev.Code = code;
                networkingPeer.OnEvent(ev);
            }
        }

        private void DispatchOperationCode(byte code, Dictionary<byte, object> parameters, short returnCode, string debug) {
            OperationResponse op = new OperationResponse();
            op.OperationCode = code;
            op.Parameters = parameters;
            op.ReturnCode = returnCode;
            op.DebugMessage = debug;

            // Responses with code 100 are only logged, and only at Informational log level or
            // higher; all other responses go to OnOperationResponse.
            if (code == 100) {
                if (PhotonNetwork.logLevel >= PhotonLogLevel.Informational) {
                    if (returnCode == ErrorCode.Ok) {
                        Debug.Log(op.ToString());
                    } else {
                        Debug.LogError("Operation failed: " + op.ToStringFull());
                    }
                }
            } else {
                networkingPeer.OnOperationResponse(op);
            }
        }

        /// <summary>
        /// Left empty on purpose: PeerState changes only when a Connect status message is
        /// dispatched.
        /// </summary>
        private void OnOpen() {
        }

        /// <summary>
        /// Only enqueues; the message is handled later, when the game loop calls
        /// DispatchIncomingCommands.
        /// </summary>
        private void OnMessage(Message msg) {
            commandQueue.Enqueue(msg);
        }

        /// <summary>
        /// Errors and closes go to the message feeder instead of the queue, so they produce no
        /// status callback here.
        /// </summary>
        private void OnError(ErrorEventArgs e) {
            messageFeeder.OnError();
        }

        private void OnClose(CloseEventArgs e) {
            messageFeeder.OnClose();
        }

        /// <summary>
        /// This fires only after WsWebSocket has chosen not to reconnect silently.
        /// </summary>
        private void OnTimeout() {
            Debug.Log("Timeout was detected");

            // Change state!
            Message m = Message.NewStatus((int)ExitGames.Client.Photon.StatusCode.TimeoutDisconnect);
            commandQueue.Enqueue(m);
        }

        /// <summary>
        /// Closes with UserUnresponsive through the code-taking Disconnect, so the feeder is still
        /// asked first.
        /// </summary>
        private void OnBackground() {
            Debug.Log("Background was detected");

            Disconnect(CloseStatusCode.UserUnresponsive);
        }
    }
}
