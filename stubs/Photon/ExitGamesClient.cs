// Stand-in for the Photon client library (ExitGames.Client.Photon): the peer base class, the listener
// interface, the request/response/event records and the code tables that the game's files use.
// The peer base is the shape of a transport, which the game's own (WSNet's WebSocket peer) fills.
using System;
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a missing key reads as null; enumerates DictionaryEntry, and its
    /// entries as key/value pairs for LINQ.</summary>
    public class Hashtable : System.Collections.Hashtable, IEnumerable<KeyValuePair<object, object>>
    {
        public Hashtable() { }
        public Hashtable(int capacity) : base(capacity) { }

        IEnumerator<KeyValuePair<object, object>> IEnumerable<KeyValuePair<object, object>>.GetEnumerator()
        {
            foreach (System.Collections.DictionaryEntry e in this) yield return new KeyValuePair<object, object>(e.Key, e.Value);
        }

        public override object this[object key]
        {
            get { return key == null ? null : base[key]; }
            set { base[key] = value; }
        }

        public override object Clone()
        {
            Hashtable copy = new Hashtable();
            foreach (System.Collections.DictionaryEntry e in this) copy[e.Key] = e.Value;
            return copy;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            bool first = true;
            foreach (System.Collections.DictionaryEntry e in this)
            {
                if (!first) sb.Append(", ");
                sb.Append(e.Key).Append('=').Append(e.Value);
                first = false;
            }
            return sb.Append('}').ToString();
        }
    }

    public enum ConnectionProtocol : byte { Udp = 0, Tcp = 1, WebSocket = 4, WebSocketSecure = 5 }

    public enum PeerStateValue : byte { Disconnected = 0, Connecting = 1, InitializingApplication = 10, Connected = 3, Disconnecting = 4 }

    public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }

    public enum StatusCode
    {
        Connect = 1024,
        Disconnect = 1025,
        Exception = 1026,
        ExceptionOnConnect = 1023,
        SecurityExceptionOnConnect = 1022,
        TimeoutDisconnect = 1040,
        DisconnectByServer = 1041,
        DisconnectByServerUserLimit = 1042,
        DisconnectByServerLogic = 1043,
        EncryptionEstablished = 1048,
        EncryptionFailedToEstablish = 1049,
    }

    public interface IPhotonPeerListener
    {
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class OperationRequest
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters;

        public object this[byte parameterCode]
        {
            get
            {
                object v;
                return Parameters != null && Parameters.TryGetValue(parameterCode, out v) ? v : null;
            }
            set
            {
                if (Parameters == null) Parameters = new Dictionary<byte, object>();
                Parameters[parameterCode] = value;
            }
        }

        public override string ToString()
        {
            return string.Format("OperationResponse {0}: ReturnCode: {1}.", OperationCode, ReturnCode);
        }

        public string ToStringFull()
        {
            return string.Format("OperationResponse {0}: ReturnCode: {1} ({2}). Parameters: {3}",
                OperationCode, ReturnCode, DebugMessage, ParametersToString(Parameters));
        }

        internal static string ParametersToString(Dictionary<byte, object> p)
        {
            if (p == null) return "{}";
            StringBuilder sb = new StringBuilder("{");
            foreach (KeyValuePair<byte, object> kv in p) sb.Append("(").Append(kv.Key).Append(")=").Append(kv.Value).Append(" ");
            return sb.Append("}").ToString();
        }
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;

        public object this[byte key]
        {
            get
            {
                object v;
                return Parameters != null && Parameters.TryGetValue(key, out v) ? v : null;
            }
            set
            {
                if (Parameters == null) Parameters = new Dictionary<byte, object>();
                Parameters[key] = value;
            }
        }

        public override string ToString()
        {
            return string.Format("Event {0}.", Code);
        }
    }

    /// <summary>
    /// The peer: the base of a transport, which hands what arrives to its listener from
    /// DispatchIncomingCommands. The game's transport (WSNet's WebSocket peer) overrides the members
    /// it carries; this base carries nothing.
    /// </summary>
    public class PhotonPeer
    {
        public PhotonPeer(IPhotonPeerListener listener) : this(listener, ConnectionProtocol.Udp) { }
        public PhotonPeer(IPhotonPeerListener listener, bool useTcp) : this(listener, useTcp ? ConnectionProtocol.Tcp : ConnectionProtocol.Udp) { }
        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            Listener = listener;
            UsedProtocol = protocolType;
            PeerState = PeerStateValue.Disconnected;
        }

        public IPhotonPeerListener Listener { get; protected set; }
        public ConnectionProtocol UsedProtocol { get; private set; }
        public PeerStateValue PeerState { get; protected set; }
        public string ServerAddress { get; protected set; }
        public int ServerTimeInMilliSeconds { get; protected set; }

        public virtual bool Connect(string serverAddress, string applicationName)
        {
            // Opens nothing and returns false in this stub; Photon's peer starts connecting to the
            // address and returns true when that could begin.
            return false;
        }

        /// <summary>
        /// Does nothing in this stub; Photon's peer begins disconnecting and reports Disconnect to
        /// the listener through OnStatusChanged.
        /// </summary>
        public virtual void Disconnect()
        {
        }

        /// <summary>Hands one arrived item to the listener; returns whether more are waiting.</summary>
        public virtual bool DispatchIncomingCommands()
        {
            // This base never reaches the listener and always returns false; Photon's peer takes
            // the items from its incoming queue.
            return false;
        }

        public virtual bool SendOutgoingCommands()
        {
            // Sends nothing and returns false in this stub; Photon's peer sends its queued
            // commands and returns true while some remain.
            return false;
        }

        /// <summary>
        /// Does nothing in this stub, so ServerTimeInMilliSeconds stays 0 unless a derived peer
        /// sets it; Photon's peer requests the server time and updates that value.
        /// </summary>
        public virtual void FetchServerTimestamp()
        {
        }

        /// <summary>The base transport carries no operations of its own; derived peers do.</summary>
        public virtual bool OpCustom(OperationRequest operationRequest, bool sendReliable, byte channelId, bool encrypt)
        {
            return OpCustom(operationRequest.OperationCode, operationRequest.Parameters, sendReliable, channelId, encrypt);
        }

        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            return OpCustom(customOpCode, customOpParameters, sendReliable, 0, false);
        }

        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId)
        {
            return OpCustom(customOpCode, customOpParameters, sendReliable, channelId, false);
        }

        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt)
        {
            // Queues nothing and returns false in this stub; Photon's peer queues the operation
            // and returns true if it could be sent.
            return false;
        }
    }

    /// <summary>Room property keys (bytes) as the lobby lists them.</summary>
    public class GamePropertyKey
    {
        public const byte MaxPlayers = 255;
        public const byte IsVisible = 254;
        public const byte IsOpen = 253;
        public const byte PlayerCount = 252;
        public const byte Removed = 251;
        public const byte PropsListedInLobby = 250;
        public const byte CleanupCacheOnLeave = 249;
    }

    public class EventCode
    {
        public const byte GameList = 230;
        public const byte GameListUpdate = 229;
        public const byte AppStats = 226;
        public const byte Join = 255;
        public const byte Leave = 254;
        public const byte PropertiesChanged = 253;
    }

    public class OperationCode
    {
        public const byte JoinLobby = 229;
        public const byte LeaveLobby = 228;
        public const byte CreateGame = 227;
        public const byte JoinGame = 226;
        public const byte JoinRandomGame = 225;
        public const byte Leave = 254;
        public const byte RaiseEvent = 253;
        public const byte SetProperties = 252;
        public const byte GetProperties = 251;
    }

    public class ParameterCode
    {
        public const byte Address = 230;
        public const byte PeerCount = 229;
        public const byte GameCount = 228;
        public const byte MasterPeerCount = 227;
        public const byte UserId = 225;
        public const byte ApplicationId = 224;
        public const byte GameList = 222;
        public const byte RoomName = 255;
        public const byte Properties = 251;
        public const byte PlayerProperties = 249;
        public const byte ActorNr = 254;
        public const byte ActorList = 252;
        public const byte Code = 244;
        public const byte Data = 245;
        public const byte GameProperties = 248;
        public const byte Broadcast = 250;
    }

    public class ReturnCode
    {
        public const int Ok = 0;
        public const int OperationNotAllowedInCurrentState = -3;
        public const int InvalidAuthentication = 32767;
        public const int GameIdAlreadyExists = 32766;
        public const int GameFull = 32765;
        public const int GameClosed = 32764;
        public const int ServerFull = 32762;
        public const int UserBlocked = 32761;
        public const int NoRandomMatchFound = 32760;
        public const int GameDoesNotExist = 32758;
        public const int MaxCcuReached = 32757;
    }

    public class ErrorCode
    {
        public const int Ok = 0;
        public const int OperationNotAllowedInCurrentState = -3;
        public const int InternalServerError = -1;
        public const int GameFull = ReturnCode.GameFull;
        public const int GameClosed = ReturnCode.GameClosed;
        public const int GameDoesNotExist = ReturnCode.GameDoesNotExist;
        public const int NoRandomMatchFound = ReturnCode.NoRandomMatchFound;
    }
}
