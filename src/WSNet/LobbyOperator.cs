/*
 * Turns HTTP calls to a lobby web service into Message objects shaped like the responses and
 * events the networking layer already handles. Each public operation builds a request against
 * lobbyBaseUrl, tags it with the user id and app id read from the shared NetworkingPeer, and sends
 * it. Its response or error handler converts the decoded body into one Message and passes it to
 * the caller's callback, since the operations themselves return nothing. Deserialize is the single
 * shared step that decides how a response body is decoded.
 */
using MiniJSON;
using MsgPack;
using System;
using System.Collections;
using System.Collections.Generic;
using Jackpot.Network;
using UnityEngine;
using System.Text;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace WSNet {
    class LobbyOperator {
        NetworkingPeer networkingPeer;
        string lobbyBaseUrl;

        public LobbyOperator(NetworkingPeer networkingPeer, string lobbyBaseUrl) {
            this.networkingPeer = networkingPeer;
            this.lobbyBaseUrl = lobbyBaseUrl;
        }

        /// <summary>
        /// Picks the decoder by substring match on the Content-Type header, so values with a
        /// charset suffix still match. JSON yields MiniJSON objects and MessagePack yields
        /// BoxingPacker's boxed objects. Any other type is logged and returns null.
        /// </summary>
        object Deserialize(HTTPResponse response) {
            var contentType = response.Headers["Content-Type"];
            if (contentType.Contains("application/json")) {
                return Json.Deserialize(response.Text);
            }
            if (contentType.Contains("application/x-msgpack")) {
                var unpacker = new BoxingPacker();
                return unpacker.Unpack(response.Bytes);
            }
            Debug.LogError("Invalid content type");
            return null;
        }

        /// <summary>
        /// POSTs to /rooms with no body. On success the room's Host and ID become the Address and
        /// RoomName parameters with return code 0. On transport or HTTP failure the callback gets
        /// return code -1 with the error text as the debug message.
        /// </summary>
        public void CreateGame(Action<Message> callback) {
            var url = lobbyBaseUrl + "/rooms";
            var request = new HTTPRequest(url, HTTPMethod.Post, HTTPRequestType.Text);
            request.SetHeader("Content-Type", "application/json");
            request.SetHeader("Accept-Encoding", "gzip");
            request.SetHeader("X-User-Id", networkingPeer.CustomAuthenticationValues.UserId);
            request.SetHeader("X-App-Id", networkingPeer.mAppId);
            request.ResponseHandler = (sender, response) => {
                // The cast requires the decoded body to be a string-keyed dictionary, which is the
                // shape the JSON branch produces.
                var json = (Dictionary<string, object>) Deserialize(response);
                var room = Message.NewResponse(
                    (byte)OperationCode.CreateGame,
                    0,
                    new Dictionary<byte, object> {
                            {(byte)ParameterCode.Address, (string)json["Host"]},
                            {(byte)ParameterCode.RoomName, (string)json["ID"]},
                        },
                    null
                    );
                callback(room);
            };
            request.ErrorHandler = (sender, response) => {
                var room = Message.NewResponse((byte)OperationCode.CreateGame, -1, null, response.ErrorText);
                callback(room);
            };
            request.Send();
        }

        /// <summary>
        /// roomName is appended to the path as given, with no escaping.
        /// </summary>
        public void JoinGame(string roomName, Action<Message> callback) {
            var url = lobbyBaseUrl + "/rooms/" + roomName;
            var request = new HTTPRequest(url, HTTPMethod.Get, HTTPRequestType.Text);
            request.SetHeader("Accept-Encoding", "gzip");
            request.SetHeader("X-User-Id", networkingPeer.CustomAuthenticationValues.UserId);
            request.SetHeader("X-App-Id", networkingPeer.mAppId);
            request.ResponseHandler = (sender, response) => {
                var json = (Dictionary<string, object>)Deserialize(response);
                // A success response is built first and then replaced below when the room cannot
                // be entered.
                Message res = Message.NewResponse(
                        (byte)OperationCode.JoinGame,
                        0,
                        new Dictionary<byte, object> {
                            {(byte)ParameterCode.Address, (string)json["Host"]},
                        },
                        null
                        );
                // Closed is checked before full. With IsOpen false and 4 of 4 players the result
                // is GameClosed. With IsOpen true and 4 of 4 it is GameFull.
                if (!(bool)json["IsOpen"]) {
                    res = Message.NewResponse((byte)OperationCode.JoinGame, (short)ReturnCode.GameClosed, null, "GameClosed");
                } else if ((long)json["MaxPlayers"] == (long) json["PlayerCount"]) {
                    res = Message.NewResponse((byte)OperationCode.JoinGame, (short)ReturnCode.GameFull, null, "GameFull");
                }
                callback(res);
            };
            request.ErrorHandler = (sender, response) => {
                Message res;
                // A 404 from the lobby means the room id is unknown and maps to GameDoesNotExist.
                // Every other failure maps to -1.
                if (response.Status == HTTPStatus.NotFound) {
                    res = Message.NewResponse((byte)OperationCode.JoinGame, (short)ReturnCode.GameDoesNotExist, null, "GameDoesNotExist");
                } else {
                    res = Message.NewResponse((byte)OperationCode.JoinGame, -1, null, response.ErrorText);
                }
                callback(res);
            };
            request.Send();
        }

        /// <summary>
        /// Sends the same filter query to the same endpoint as ListGame, but keeps only the first
        /// match.
        /// </summary>
        public void JoinRandomGame(RoomFilter filter, Action<Message> callback) {
            var url = lobbyBaseUrl + "/rooms/filter";
            var request = new HTTPRequest(url, HTTPMethod.Post, HTTPRequestType.Binary);
            request.SetHeader("Content-Type", "application/json");
            request.SetHeader("Accept-Encoding", "gzip");
            request.SetHeader("X-User-Id", networkingPeer.CustomAuthenticationValues.UserId);
            request.SetHeader("X-App-Id", networkingPeer.mAppId);
            request.SetRawBody(Json.Serialize(filter.MakeQuery()));
            request.ResponseHandler = (sender, response) => {
                // The body must decode to an array, and each element is later cast to the Photon
                // Hashtable.
                var rooms = (object[]) Deserialize(response);
                Message res;
                // An empty array is not an error here. It becomes a NoRandomMatchFound response so
                // the caller can react, for example by creating a room.
                if (rooms.Length == 0) {
                    res = Message.NewResponse((byte)OperationCode.JoinRandomGame, (short)ReturnCode.NoRandomMatchFound, null, "NoRandomMatchFound");
                } else {
                    var room = (Hashtable) rooms[0];
                    res = Message.NewResponse(
                        (byte)OperationCode.JoinRandomGame,
                        0,
                        new Dictionary<byte, object> {
                            {(byte)ParameterCode.Address, (string)room["Host"]},
                            {(byte)ParameterCode.RoomName, (string)room["ID"]},
                        },
                        null
                        );
                }
                callback(res);
            };
            request.ErrorHandler = (sender, response) => {
                var res = Message.NewResponse((byte)OperationCode.JoinRandomGame, -1, null, response.ErrorText);
                callback(res);
            };
            request.Send();
        }

        /// <summary>
        /// Builds a GameList event whose parameter maps each room ID to a property table using the
        /// standard GamePropertyKey keys plus the room's custom properties.
        /// </summary>
        public void ListGame(RoomFilter filter, Action<Message> callback) {
            var url = lobbyBaseUrl + "/rooms/filter";
            var request = new HTTPRequest(url, HTTPMethod.Post, HTTPRequestType.Binary);
            request.SetHeader("Content-Type", "application/json");
            request.SetHeader("Accept-Encoding", "gzip");
            request.SetHeader("X-User-Id", networkingPeer.CustomAuthenticationValues.UserId);
            request.SetHeader("X-App-Id", networkingPeer.mAppId);
            request.SetRawBody(Json.Serialize(filter.MakeQuery()));
            request.ResponseHandler = (sender, response) => {
                var rooms = (object[])Deserialize(response);
                var roomList = new Hashtable();
                foreach (Hashtable r in rooms) {
                    string name = (string)r["ID"];
                    // Convert.ToByte throws OverflowException for counts above 255.
                    var maxPlayers = Convert.ToByte(r["MaxPlayers"]);
                    var isOpen = (bool)r["IsOpen"];
                    var isVisible = (bool)r["IsVisible"];
                    var playerCount = Convert.ToByte(r["PlayerCount"]);
                    var customProps = (Hashtable)r["CustomProps"];
                    var roomProps = new Hashtable {
                                {GamePropertyKey.MaxPlayers,          maxPlayers},
                                {GamePropertyKey.IsOpen,              isOpen},
                                {GamePropertyKey.IsVisible,           isVisible},
                                {GamePropertyKey.PlayerCount,         playerCount},
                                {GamePropertyKey.CleanupCacheOnLeave, true},
                            };

                    // Keys starting with ":" are stored as plain values. All other custom values
                    // are byte arrays encoded with Photon's Protocol and are decoded back here.
                    foreach (DictionaryEntry keyval in customProps) {
                        if (keyval.Key.ToString().Substring(0, 1) == ":") {
                            roomProps[keyval.Key] = keyval.Value;
                        } else {
                            roomProps[keyval.Key] = Protocol.Deserialize((byte[]) keyval.Value);
                        }
                    }
                    // Rooms with a repeated ID overwrite earlier entries, so the last one wins.
                    roomList[name] = roomProps;
                }
                var res = Message.NewEvent(
                        EventCode.GameList,
                        new Dictionary<byte, object> {
                            {ParameterCode.GameList, roomList},
                        }
                        );
                callback(res);
            };
            // A failure still delivers a GameList event with an empty table, so listeners always
            // get a list rather than no callback.
            request.ErrorHandler = (sender, response) => {
                UnityEngine.Debug.LogError("Failed to get room list");
                var res = Message.NewEvent(
                        EventCode.GameList,
                        new Dictionary<byte, object> {
                            {ParameterCode.GameList, new Hashtable()},
                        }
                        );
                callback(res);
            };
            request.Send();
        }
    }
}
