/*
 * Joins an existing Photon room after checking that the user may play the room's quest. For any
 * difficulty other than Friend the check is local against the user's unlocked stages. For Friend
 * the server validates the stage, and the listed error codes become failure codes. Only a passed
 * check subscribes the join handlers, opens the loading view and calls Photon's JoinRoom. A room
 * found to hold only this client after joining is closed, left and reported as a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Peldaria;
using Jalvezo.Extensions;

namespace Jalvezo.Common
{
    public class PhotonJoinRoomMessage
    {
        RoomInfo room;
        Action onSuccessed;
		Action<int> onFailed;

        public PhotonJoinRoomMessage(RoomInfo room, Action onSuccessed, Action<int> onFailed)
        {
            this.room = room;
            this.onSuccessed = onSuccessed;
			this.onFailed = onFailed;

            // 成功・失敗時に失敗ハンドラを解除する
            this.onSuccessed += Unsubscrive;
			this.onFailed += _ => Unsubscrive();

			// 成功・失敗時にローディング表示を閉じる
			this.onSuccessed += LoadingView.Instance.Close;
			this.onFailed += _ => LoadingView.Instance.Close();
        }

        public void Execute()
        {
			var roomProperty = room.CreateRoomProperty();
			// フレンドは難易度によって制限しない
			if (roomProperty.Difficulty != QuestDifficulty.Friend)
			{
				// フレンド以外は難易度を開放しているかどうかをチェック
				if (CanJoinNormalQuest(roomProperty))
				{
					JoinRoom();
				}
				else
				{
					// Fails before any handler was subscribed or the loading view opened; the
					// appended cleanup still runs.
					onFailed((int)ServerErrorCode.QuestCannotJoin);
				}
			}
			else
			{
				var param = new Dictionary<string, object>
				{
					{ "person_id", User.Instance.PersonId },
					{ "area_id", roomProperty.AreaId },
					{ "stage_id", roomProperty.StageId },
					{ "difficulty", roomProperty.Difficulty },
				};
				// Only the success callback joins; each listed error code maps to a failure code
				// passed to the caller.
				ApiRequest.Call<QuestStageValidateResponse>(param, _ => JoinRoom(),
					new Dictionary<ErrorCode, Action>
					{
						{ ErrorCode.QUEST_STAGE_IS_LOCKED, () => onFailed((int)ServerErrorCode.QuestCannotJoin)},
						{ ErrorCode.QUEST_AREA_IS_LOCKED, () => onFailed((int)ServerErrorCode.QuestCannotJoin)},
						{ ErrorCode.AREA_CAPPED, () => onFailed((int)ServerErrorCode.QuestCannotJoin)},
						{ ErrorCode.SPECIAL_EVENT_NOT_OPENED, () => onFailed((int)ServerErrorCode.EventNotEntry) },
					});
			}
		}

		private bool CanJoinNormalQuest(PhotonRoomProperty roomProperty)
		{
			var stageIds = User.Instance.QuestStatusService.GetUnlockQuestStages(
				roomProperty.AreaId, roomProperty.Difficulty);
			// True when the room's stage is among the stages unlocked for its area and difficulty.
			return stageIds.Any(stageId => stageId == roomProperty.StageId);
		}

		private void JoinRoom()
		{
			Subscribe();
			LoadingView.Instance.Open();
			PhotonNetwork.JoinRoom(room.name);
		}

		private void Subscribe()
		{
			PhotonService.Instance.OnJoinedRoomEvent += OnJoinedRoom;
			PhotonService.Instance.OnPhotonJoinRoomFailedEvent += OnPhotonJoinRoomFailed;
			PhotonService.Instance.OnFailedToConnectToPhotonEvent += OnFailedToConnectToPhoton;
		}
		private void Unsubscrive()
		{
			PhotonService.Instance.OnJoinedRoomEvent -= OnJoinedRoom;
			PhotonService.Instance.OnPhotonJoinRoomFailedEvent -= OnPhotonJoinRoomFailed;
			PhotonService.Instance.OnFailedToConnectToPhotonEvent -= OnFailedToConnectToPhoton;
		}

		private void OnJoinedRoom()
		{
			Jackpot.Logger.Get<PhotonJoinRoomMessage>().Debug("joined room");

			// A count of 1 means no other player is present; the room is closed to further joins,
			// left, and HostLeavingRoom reported once leaving finishes.
			if (PhotonService.Instance.CurrentRoom.playerCount == 1)
			{
				PhotonService.Instance.CurrentRoom.open = false;
				PhotonService.Instance.LeaveRoom(() => onFailed((int)ServerErrorCode.HostLeavingRoom));
			}
			else
			{
				onSuccessed();
			}
		}

		private void OnPhotonJoinRoomFailed(object[] codeAndMsg)
		{
			// Same short-code-then-string-message shape as the create-room failure; a different
			// shape makes the casts throw.
			var errorCode = (short)codeAndMsg[0];
			var msg = (string)codeAndMsg[1];
			Jackpot.Logger.Get<PhotonJoinRoomMessage>().Error("on join room failed = " + errorCode + " : " +msg);
			onFailed((int)errorCode);
		}

		private void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
			onFailed((int)cause);
        }
    }
}
