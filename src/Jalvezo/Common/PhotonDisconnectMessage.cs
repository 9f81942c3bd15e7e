/*
 * Disconnects from Photon, keeping the loading view open until the disconnected event arrives. The
 * constructor appends cleanup to the callback, so on that event the caller's action runs first,
 * then the handler is removed and the loading view closes.
 */
using System;
using Jackpot;

namespace Jalvezo.Common
{
    public class PhotonDisconnectMessage
    {
        Action callback;

        public PhotonDisconnectMessage(Action callback)
        {
            this.callback = callback;
            // 完了時にハンドラを解除する
            this.callback += Unsubscribe;
            // 完了時にローディング表示を閉じる
            this.callback += LoadingView.Instance.Close;
        }

        /// <summary>
        /// コマンド実行
        /// </summary>
        public void Execute()
        {
			Subscribe();
            // Photonから切断が完了するまでLoading表示
            LoadingView.Instance.Open();
            // OnDisconnected is subscribed before this call so the event cannot be missed.
            PhotonNetwork.Disconnect();
        }

        private void Subscribe()
        {
            PhotonService.Instance.OnDisconnectedFromPhotonEvent += OnDisconnected;
        }
		private void Unsubscribe()
		{
			PhotonService.Instance.OnDisconnectedFromPhotonEvent -= OnDisconnected;
		}

        /// <summary>
        /// Photonから切断完了時のハンドラ
        /// </summary>
        private void OnDisconnected()
        {
			Jackpot.Logger.Get<PhotonDisconnectMessage>().Debug("disconnected from photon");
            callback();
        }
    }
}
