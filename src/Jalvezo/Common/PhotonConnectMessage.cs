/*
 * Connects the client to the Photon lobby server and hands the caller the first room list it
 * receives. Execute registers the failure handlers and a connected handler, applies the room
 * filter, sets the player's name, custom properties and authentication from the current user,
 * opens the loading view and starts the connection. Success then moves through three event
 * handlers in turn: connected, lobby joined, room list received. Each one removes itself and
 * subscribes the next, so every stage fires once. The constructor appends cleanup to both
 * callbacks, so the caller's own callback runs first, then handlers are removed and the loading
 * view closes.
 */
using System;
using System.Text;
using Jackpot;
using Peldaria;
using Jackpot.Accounts;

namespace Jalvezo.Common
{
    public class PhotonConnectMessage
    {
		private PhotonRoomFilterProperty filter;

		/// <summary>
		/// Caller's success callback, extended in the constructor with cleanup; it is invoked only
		/// from the room list handler.
		/// </summary>
		private Action<RoomInfo[]> onSuccessed;
        private Action<DisconnectCause> onFailed;

        public PhotonConnectMessage(PhotonRoomFilterProperty filter, Action<RoomInfo[]> onSuccessed, Action<DisconnectCause> onFailed)
		{
			this.filter = filter;

            this.onSuccessed = onSuccessed;
            this.onFailed = onFailed;

			// 成功・失敗時に失敗ハンドラを解除する
			this.onSuccessed += _ => UnsubscribeToFailed();
			// Each += appends, so on either outcome the caller's callback runs before this
			// cleanup.
			this.onFailed += _ => UnsubscribeToFailed();

			// 失敗時に接続完了ハンドラを解除する
			this.onFailed += _ => PhotonService.Instance.OnConnectedToPhotonEvent -= OnConnectedToPhoton;

			// 成功・失敗時にローディング表示を閉じる
			this.onSuccessed += _ => LoadingView.Instance.Close();
			this.onFailed += _ => LoadingView.Instance.Close();
        }

		/// <summary>
		/// コマンド実行
		/// </summary>
		public void Execute()
        {
            SubscribeToFailed();

            PhotonService.Instance.OnConnectedToPhotonEvent += OnConnectedToPhoton;
            PhotonService.Instance.SetRoomListFilter(filter);

            // Photonの接続設定
            PhotonNetwork.playerName = User.Instance.PersonInfo.name;
            // カスタムプロパティ（プレイヤー情報を）セット
            MultiPerson person = User.Instance.PersonInfo.ToMultiPerson();
			var bp = User.Instance.PersonInfo.CurrentParty;
			// Requires the current party to hold at least two characters; indices 0 and 1 are read
			// with no check.
			var player = new PhotonPlayerProperty(person, bp.characters[0].ToMultiCharacter(), bp.characters[1].ToMultiCharacter(), bp.id);
			PhotonNetwork.player.SetCustomProperties(player.Serialize());
			// The user id and the session key's bytes, read as ASCII text, go out as custom
			// authentication; a rejection arrives through OnCustomAuthenticationFailed.
			PhotonNetwork.AuthValues = new AuthenticationValues { UserId = person.Id.ToString(), Token = Encoding.ASCII.GetString(SessionKey.Resolve().ToBytes()) };

            //Photonへ接続するまでLoading表示
            LoadingView.Instance.Open();

			// Only scheme and host form the address; the URI's port is set separately on the next
			// line.
			PhotonNetwork.PhotonServerSettings.ServerAddress = PhotonService.LobbyUri.Scheme + "://" + PhotonService.LobbyUri.Host;
			PhotonNetwork.PhotonServerSettings.ServerPort = PhotonService.LobbyUri.Port;
            PhotonNetwork.ConnectUsingSettings("1.0");
        }

        private void SubscribeToFailed()
        {
            PhotonService.Instance.OnFailedToConnectToPhotonEvent += OnFailedToConnectToPhoton;
			PhotonService.Instance.OnCustomAuthenticationFailedEvent += OnCustomAuthenticationFailed;
            PhotonService.Instance.OnConnectionFailEvent += OnFailedToConnect;
			PhotonService.Instance.OnPhotonMaxCccuReachedEvent += OnPhotonMaxCccuReached;
        }
        private void UnsubscribeToFailed()
        {
            PhotonService.Instance.OnFailedToConnectToPhotonEvent -= OnFailedToConnectToPhoton;
			PhotonService.Instance.OnCustomAuthenticationFailedEvent -= OnCustomAuthenticationFailed;
            PhotonService.Instance.OnConnectionFailEvent -= OnFailedToConnect;
			PhotonService.Instance.OnPhotonMaxCccuReachedEvent -= OnPhotonMaxCccuReached;
        }

		/// <summary>
		/// Photon接続が完了（Master）
		/// </summary>
		private void OnConnectedToPhoton()
		{
			Jackpot.Logger.Get<PhotonConnectMessage>().Debug("connect photon");
			// Removed before the lobby handler is added, so a repeated connect event cannot
			// subscribe OnJoinedLobby twice.
			PhotonService.Instance.OnConnectedToPhotonEvent -= OnConnectedToPhoton;
			PhotonService.Instance.OnJoinedLobbyEvent += OnJoinedLobby;
		}

		/// <summary>
		/// ロビー情報取得(Lobby)
		/// </summary>
		private void OnJoinedLobby()
		{
			Jackpot.Logger.Get<PhotonConnectMessage>().Debug("join lobby");
			PhotonService.Instance.OnJoinedLobbyEvent -= OnJoinedLobby;
			PhotonService.Instance.OnReceivedRoomListUpdateEvent += OnUpdatedRoomList;
		}

		private void OnUpdatedRoomList(RoomInfo[] rooms)
		{
			Jackpot.Logger.Get<PhotonConnectMessage>().Debug("get room list");
			PhotonService.Instance.OnReceivedRoomListUpdateEvent -= OnUpdatedRoomList;
			// Unsubscribed first, so only the first room list update reaches the caller; later
			// updates are ignored.
			onSuccessed(rooms);
		}

        /// <summary>
        /// 失敗ハンドラ
        /// </summary>
        /// <param name="cause"></param>
        private void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            onFailed(cause);
        }
		private void OnCustomAuthenticationFailed(string message)
		{
			Jackpot.Logger.Get<PhotonConnectMessage>().Error("custom auth failed : "+ message);
			// The server's message is only logged; the caller sees InvalidAuthentication.
			onFailed(DisconnectCause.InvalidAuthentication);
		}
        private void OnFailedToConnect(DisconnectCause cause)
        {
            onFailed(cause);
        }

		/// <summary>
		/// 追加 ハンドラ CCUで失効しての失敗
		/// </summary>
		private void OnPhotonMaxCccuReached()
		{
			onFailed(DisconnectCause.MaxCcuReached);
		}
    }
}
