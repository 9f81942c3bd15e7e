/*
 * Drives the multiplayer lobby: it passes room-list updates from PhotonService into the view
 * model, joins rooms, re-filters rooms by difficulty, fetches a profile over the API and leaves to
 * the previous scene. SubscribeRoomList and UnsubscribeRoomList add and remove the same three
 * PhotonService handlers, and every path that leaves the lobby removes them first. Failures become
 * toasts, and those the lobby cannot handle send the player back through GotoPrevScene.
 */
using System;
using System.Linq;
using Peldaria;
using Jalvezo.Common;
using ErrorCode = ExitGames.Client.Photon.ErrorCode;
using UnityEngine;

/// <summary>
/// マルチロビューのコマンド
/// </summary>
public class MultiLobbyCommand {

	/// <summary>
	/// Custom join-failure codes, checked in OnFailedJoinRoom alongside Photon's own ErrorCode
	/// values.
	/// </summary>
	private const int UnreleasedStageErrorCode = 32768;
	private const int SpecialQuestRoomClosedErrorCode = 32769;

	private Peldaria.DifficultyCode difficulty;

	private PhotonService photonService;
	private MultiLobbyViewModel lobbyVM;

	public MultiLobbyCommand(Peldaria.DifficultyCode difficulty, PhotonService photonService, MultiLobbyViewModel lobbyVM) {
		this.difficulty = difficulty;
		this.photonService = photonService;
		this.lobbyVM = lobbyVM;
	}

	/// <summary>
	/// ルームリストの更新
	/// </summary>
	public void SetRoomList(System.Collections.Generic.IEnumerable<RoomInfo> rooms) {
		lobbyVM.RoomInfos.Edit(rooms);
	}

	/// <summary>
	/// ルームに参加してルームシーンに移行する
	/// </summary>
	/// <param name="room">ルーム情報</param>
	public void GotoRoomScene(RoomInfo room) {
		// On success the lobby handlers are removed before the scene change, so room-list events
		// stop reaching this command; on failure the Photon error code goes to OnFailedJoinRoom.
		photonService.JoinRoom(
			room,
			() => {UnsubscribeRoomList();
				SceneManager.GotoSceneWithMenuSetAsync( SceneName.QuestMultiRoom );},
			OnFailedJoinRoom
		);
	}

	/// <summary>
	/// クエスト選択画面に戻る
	/// </summary>
	public void GotoPrevScene() {
        PhotonService.Instance.Disconnect(() => {
            // The target scene is chosen from the room filter PhotonService still holds when the
            // disconnect callback runs.
            if (photonService.CurrentRoomFilter.StageId == 0) {
                // 難易度画面の場合は前回の難易度を保存して、クエスト・特殊クエストに戻る.
                var param = QuestMapSceneController.CreateOfferParams( photonService.CurrentRoomFilter.Difficulty );
                SceneManager.GotoSceneWithMenuSetAsync( SceneName.QuestMap, param );
            } else if (photonService.CurrentRoomFilter.Difficulty != DifficultyCode.special) {
                // クエスト選択画面に戻る
                SceneManager.GotoSceneWithMenuSetAsync( SceneName.QuestMap );
            } else {
                // 特殊クエスト
                SceneManager.GotoSceneWithMenuSetAsync( SceneName.SpecialQuestMap );
            }
        });
	}

	/// <summary>
	/// プロフィールを取得する
	/// </summary>
	public void RequestProfile(int personId, Action<SimplePerson> callback) {
		// person_ids is sent as a JSON array string, so id 42 becomes "[42]".
		var idJsonString = MiniJSON.Json.Serialize(new System.Collections.Generic.List<int>(){personId});
		var dict = new System.Collections.Generic.Dictionary<string, object>(){
			{ "person_ids", idJsonString },
		};
		ApiRequest.Call<PersonGetSimpleProfileResponse>( dict, (jsonDict) => {
			// First() throws if the response lists no persons, and only the first person is passed
			// on.
			var response = new PersonGetSimpleProfileResponse(jsonDict);
			// 管理人情報のリクエストなので、1つしかないはず。
			callback(response.persons.First());
		});
	}


	/// <summary>
	/// 難易度を変更する
	/// </summary>
	public void ChangeDifficulty(Peldaria.DifficultyCode difficulty, Action callback) {
		// Only Difficulty is changed on the current filter and the other filter values stay as
		// they are; callback is handed on to FilteringRooms.
		var filter = photonService.CurrentRoomFilter;
		filter.Difficulty = difficulty;
		photonService.FilteringRooms(filter, callback);
	}

	public void SubscribeRoomList() {
		photonService.OnReceivedRoomListUpdateEvent += SetRoomList;
		photonService.OnConnectionFailEvent += OnConnectionFail;
		photonService.OnDisconnectedFromPhotonEvent += OnDisconnedtedFromPhoton;
	}

	public void UnsubscribeRoomList() {
		photonService.OnReceivedRoomListUpdateEvent -= SetRoomList;
		photonService.OnConnectionFailEvent -= OnConnectionFail;
		photonService.OnDisconnectedFromPhotonEvent -= OnDisconnedtedFromPhoton;
	}

	/// <summary>
	/// The cause is shown as its integer value in the common error text, and dismissing the toast
	/// leaves the lobby.
	/// </summary>
	private void OnConnectionFail(DisconnectCause cause) {
		UnsubscribeRoomList();
		Toast.Open(Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.CommonError, ((int)cause)), GotoPrevScene);
	}

	private void OnDisconnedtedFromPhoton() {
		UnsubscribeRoomList();
		OnConnectionFail(DisconnectCause.Exception);
	}

	private void OnFailedJoinRoom(int errorCode) {
		string key = string.Empty;
		// Known room errors only show a toast and keep the player in the lobby with handlers still
		// attached; any other code unsubscribes and returns to the previous scene.
		switch (errorCode) {
			case ErrorCode.GameDoesNotExist:
				key = DictionaryKeys.MultiRoom.NotFound;
				break;
			case ErrorCode.GameFull:
				key = DictionaryKeys.MultiRoom.Full;
				break;
			case ErrorCode.GameClosed:
				key = DictionaryKeys.MultiRoom.Started;
				break;
			case UnreleasedStageErrorCode:
				key = DictionaryKeys.MultiRoom.UnreleaseStage;
				break;
			case SpecialQuestRoomClosedErrorCode:
				key = Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.ClosedSpecialStage);
				break;

			default:
				UnsubscribeRoomList();
				Toast.Open(Peldaria.Localizer.Translate(DictionaryKeys.MultiRoom.CommonError, errorCode), GotoPrevScene);
				return;
		}
		Toast.Open(Peldaria.Localizer.Translate(key));
	}
}
