/*
 * Applies a room-list filter to the Photon service and runs a callback on the next room-list
 * update, with the loading view open meanwhile. The callback chain runs the caller's callback,
 * then unsubscribes, then closes the loading view.
 */
using System;
using Jackpot;

namespace Jalvezo.Common
{
    public class PhotonRoomFilterMessage
    {
        PhotonRoomFilterProperty filter;
        Action callback;
        public PhotonRoomFilterMessage(PhotonRoomFilterProperty filter, Action callback)
        {
            this.filter = filter;
            this.callback = callback;
            // Invocation follows the order of adding: the caller's code first, then Unsubscribe,
            // then Close, so the handler fires for only one update.
            this.callback += Unsubscribe;
            this.callback += LoadingView.Instance.Close;
        }

        public void Execute()
        {
			PhotonService.Instance.SetRoomListFilter(filter);
            LoadingView.Instance.Open();
            Subscribe();
        }

        void Subscribe()
        {
            PhotonService.Instance.OnReceivedRoomListUpdateEvent += OnReceivedRoomListUpdate;
        }

        void Unsubscribe()
        {
            PhotonService.Instance.OnReceivedRoomListUpdateEvent -= OnReceivedRoomListUpdate;
        }

        /// <summary>
        /// The received rooms are ignored. Only the arrival of an update matters here.
        /// </summary>
        void OnReceivedRoomListUpdate(RoomInfo[] rooms)
        {
            callback();
        }
    }
}
