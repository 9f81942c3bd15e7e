/*
 * Creates a four-player Photon room for a multiplayer quest and reports success once the client is
 * inside it. Execute subscribes the created-room and failure handlers, builds room options, opens
 * the loading view and asks Photon to create the room. OnCreatedRoom swaps itself for
 * OnJoinedRoom, which calls the success callback. The constructor appends cleanup to both
 * callbacks: failure handlers are removed and the loading view closes, and a failure also drops
 * the pending created-room handler. Failures reach the caller as an int, either a Photon error
 * code or a DisconnectCause value.
 */
using System;
using System.Collections.Generic;
using Jackpot;
using Peldaria;

namespace Jalvezo.Common
{
    public class PhotonCreateRoomMessage
    {
		PrivatePerson owner;
		MultiRoomParameter roomParam;
        PartyCharacter titleChara;
		List<QuestEnemyGroupMaster> enemyGroupList;
        Action onSuccessed;
        Action<int> onFailed;

        public PhotonCreateRoomMessage(PrivatePerson owner, PartyCharacter titleChara, List<QuestEnemyGroupMaster> enemyGroupList, MultiRoomParameter roomParam, Action onSuccessed, Action<int> onFailed)
        {
			this.owner = owner;
			this.titleChara = titleChara;
			this.roomParam = roomParam;
			this.enemyGroupList = enemyGroupList;

            this.onSuccessed = onSuccessed;
            this.onFailed = onFailed;

            // 成功・失敗時に失敗ハンドラを解除する
			this.onSuccessed += UnsubscribeToFailed;
			this.onFailed += _ => { UnsubscribeToFailed(); PhotonService.Instance.OnCreatedRoomEvent -= OnCreatedRoom; };

            // 成功・失敗時にローディング表示を閉じる
			this.onSuccessed += LoadingView.Instance.Close;
			this.onFailed += _ => LoadingView.Instance.Close();
        }

        public void Execute()
        {
			PhotonService.Instance.OnCreatedRoomEvent += OnCreatedRoom;

            SubscribeToFailed();

			RoomOptions options = CreateRoomOptions(owner, titleChara, enemyGroupList, roomParam);

            // エラーで行かない限りは、サーバ側から切断されるまでloading表示
            LoadingView.Instance.Open();
            // A null name lets the Photon server assign a unique room name.
            PhotonNetwork.CreateRoom(null, options, null);
        }

		private RoomOptions CreateRoomOptions(PrivatePerson owner, PartyCharacter titleChara, List<QuestEnemyGroupMaster> enemyGroupList, MultiRoomParameter roomParam)
		{
			var properties = new PhotonRoomProperty(
				roomParam.RoomCode,
				roomParam.AreaId,
				roomParam.StageId,
				roomParam.Difficulty,
				roomParam.IsPrivate,
				roomParam.Comment,
				roomParam.BoostContents,
				owner,
				titleChara,
                enemyGroupList);

			// All fields go into the room's custom properties, but only the keys in
			// PropertyKeysForRoom are listed in the lobby, so room lists seen from the lobby carry
			// just those.
			return new RoomOptions
			{
				maxPlayers = (byte)4,
				customRoomProperties = properties.Serialize(),
				customRoomPropertiesForLobby = PhotonRoomProperty.PropertyKeysForRoom
			};
		}

        private void SubscribeToFailed()
        {
			PhotonService.Instance.OnPhotonCreateRoomFailedEvent += OnPhotonCreateRoomFailed;
            PhotonService.Instance.OnFailedToConnectToPhotonEvent += OnFailedToConnectToPhoton;
        }
        private void UnsubscribeToFailed()
        {
			PhotonService.Instance.OnPhotonCreateRoomFailedEvent -= OnPhotonCreateRoomFailed;
            PhotonService.Instance.OnFailedToConnectToPhotonEvent -= OnFailedToConnectToPhoton;
        }

		private void OnCreatedRoom()
		{
			Jackpot.Logger.Get<PhotonCreateRoomMessage>().Debug("created room");
			PhotonService.Instance.OnCreatedRoomEvent -= OnCreatedRoom;
			PhotonService.Instance.OnJoinedRoomEvent += OnJoinedRoom;
		}

		private void OnJoinedRoom()
		{
			Jackpot.Logger.Get<PhotonCreateRoomMessage>().Debug("joined room");
			PhotonService.Instance.OnJoinedRoomEvent -= OnJoinedRoom;
			onSuccessed();
		}

		private void OnPhotonCreateRoomFailed(object[] codeAndMsg)
		{
			// Expects element 0 as a short error code and element 1 as a string message; any other
			// shape makes the casts throw.
			var errorCode = (short)codeAndMsg[0];
			var msg = (string)codeAndMsg[1];
			Jackpot.Logger.Get<PhotonCreateRoomMessage>().Debug("join room failed : " + errorCode + "(" + msg + ")");
			onFailed((int)errorCode);
		}

		private void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
			onFailed((int)cause);
        }
    }
}
