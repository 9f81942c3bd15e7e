/*
 * Leaves the current Photon room and runs a callback once the client is back in the lobby, showing
 * the loading view in between. Execute subscribes to the left-room event. That handler swaps
 * itself for a joined-lobby handler, and each handler unsubscribes itself so it runs only once.
 */
using System;
using Jackpot;
using ExitGames.Client.Photon;

namespace Jalvezo.Common
{
    public class PhotonLeaveRoomMessage
    {
        Action callback;
        public PhotonLeaveRoomMessage(Action callback)
        {
            this.callback = callback;
            // Appending Close makes the loading view close after the caller's callback. With a
            // null callback, delegate combining still gives a delegate of Close alone.
            this.callback += LoadingView.Instance.Close;
        }

        public void Execute()
        {
            // The handler is attached before LeaveRoom is requested, so it is already listening
            // when the leave is reported.
            PhotonService.Instance.OnLeftRoomEvent += OnLeftRoom;
            LoadingView.Instance.Open();
            PhotonNetwork.LeaveRoom();
        }

        void OnLeftRoom()
        {
            Logger.Get<PhotonLeaveRoomMessage>().Debug("leaved room");
            PhotonService.Instance.OnLeftRoomEvent -= OnLeftRoom;
            // Joining the lobby is awaited only after the room is left, so an earlier lobby event
            // cannot trigger the callback.
            PhotonService.Instance.OnJoinedLobbyEvent += OnJoinedLobby;
        }

        void OnJoinedLobby()
        {
            Logger.Get<PhotonLeaveRoomMessage>().Debug("on joined lobby");
            PhotonService.Instance.OnJoinedLobbyEvent -= OnJoinedLobby;
            callback();
        }
    }
}
