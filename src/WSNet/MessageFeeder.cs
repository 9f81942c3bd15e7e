using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace WSNet
{
    /// <summary>
    /// Feeds the peer's queue with what Photon's master server would have sent: while the peer is
    /// on the master server (the web lobby service) there is no socket, so connecting, leaving and
    /// the lobby's operations are answered here, the operations through LobbyOperator's HTTP calls.
    /// On a game server it handles nothing and reports the socket's failures as statuses.
    /// </summary>
    internal class MessageFeeder
    {
        /// <summary>The parameter that carries the authentication token with the user id.</summary>
        public const byte TokenParameter = 221;

        private readonly NetworkingPeer networkingPeer;
        private readonly MessageQueue commandQueue;
        private readonly LobbyOperator lobbyOperator;

        public MessageFeeder(NetworkingPeer networkingPeer, MessageQueue commandQueue, string lobbyBaseUrl)
        {
            this.networkingPeer = networkingPeer;
            this.commandQueue = commandQueue;
            this.lobbyOperator = new LobbyOperator(networkingPeer, lobbyBaseUrl);
        }

        private static bool OnMaster(string serverAddress, string masterServerAddress)
        {
            return serverAddress == masterServerAddress;
        }

        /// <summary>True when connecting to the master server, which needs no socket.</summary>
        public bool Connect(PeerStateValue peerState, string serverAddress, string masterServerAddress)
        {
            if (!OnMaster(serverAddress, masterServerAddress))
            {
                return false;
            }
            commandQueue.Enqueue(Message.NewStatus((short)StatusCode.Connect));
            return true;
        }

        /// <summary>True when leaving the master server; the peer has queued the Disconnect status when the game asked for it.</summary>
        public bool Disconnect(PeerStateValue peerState, string serverAddress, string masterServerAddress)
        {
            if (!OnMaster(serverAddress, masterServerAddress))
            {
                return false;
            }
            if (networkingPeer.State != global::PeerState.Disconnecting)
            {
                commandQueue.Enqueue(Message.NewStatus((short)StatusCode.Disconnect));
            }
            return true;
        }

        /// <summary>Answers the lobby's operations while on the master server; true when it took the request.</summary>
        public bool OpCustom(PeerStateValue peerState, string serverAddress, string masterServerAddress, byte opCode, Dictionary<byte, object> parameters)
        {
            if (!OnMaster(serverAddress, masterServerAddress))
            {
                return false;
            }
            switch (opCode)
            {
                case OperationCode.JoinLobby:
                case OperationCode.LeaveLobby:
                    commandQueue.Enqueue(Message.NewResponse(opCode, 0, new Dictionary<byte, object>(), null));
                    break;
                case OperationCode.CreateGame:
                    lobbyOperator.CreateGame(commandQueue.Enqueue);
                    break;
                case OperationCode.JoinGame:
                    lobbyOperator.JoinGame((string)Get(parameters, ParameterCode.RoomName), commandQueue.Enqueue);
                    break;
                case OperationCode.JoinRandomGame:
                {
                    Hashtable expected = Get(parameters, ParameterCode.GameProperties) as Hashtable;
                    RoomFilter filter = new RoomFilter(expected ?? new Hashtable(), 0, 1);
                    lobbyOperator.JoinRandomGame(filter, commandQueue.Enqueue);
                    break;
                }
                default:
                    commandQueue.Enqueue(Message.NewResponse(opCode, ErrorCode.OperationNotAllowedInCurrentState, null,
                        "Operation " + opCode + " is not allowed on the master server"));
                    break;
            }
            return true;
        }

        /// <summary>
        /// The game server accepted the socket and asks the client to authenticate (event 100):
        /// answer with the user's id and token, and report the connection as made; requests that
        /// follow go out behind the answer on the same ordered socket.
        /// </summary>
        public void OnAuthorizationRequired()
        {
            AuthenticationValues auth = networkingPeer.CustomAuthenticationValues;
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[ParameterCode.UserId] = auth != null ? auth.UserId : "";
            parameters[TokenParameter] = auth != null ? auth.Token : "";
            networkingPeer.OpCustom(OutgoingMessageFilter.AuthenticateOperation, parameters, true);
            if (networkingPeer.PeerState == PeerStateValue.Connecting)
            {
                commandQueue.Enqueue(Message.NewStatus((short)StatusCode.Connect));
            }
        }

        public void OnError()
        {
            StatusCode code = networkingPeer.PeerState == PeerStateValue.Connecting ? StatusCode.ExceptionOnConnect : StatusCode.Exception;
            commandQueue.Enqueue(Message.NewStatus((short)code));
        }

        /// <summary>A close the game did not ask for is the server's doing.</summary>
        public void OnClose()
        {
            if (networkingPeer.State != global::PeerState.Disconnecting)
            {
                commandQueue.Enqueue(Message.NewStatus((short)StatusCode.DisconnectByServer));
            }
        }

        private static object Get(Dictionary<byte, object> parameters, byte key)
        {
            object v;
            return parameters != null && parameters.TryGetValue(key, out v) ? v : null;
        }
    }
}
