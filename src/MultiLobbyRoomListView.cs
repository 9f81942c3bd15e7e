/*
 * Shows the lobby's rooms in a fixed pool of rows: Initialize spawns MaxRoomCountPage rows once
 * and binds to RoomInfos, and each list change reuses those rows and shows the empty-list message
 * when no rooms remain.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

/// <summary>
/// マルチロビーの部屋一覧ビュー
/// </summary>
public class MultiLobbyRoomListView : MonoBehaviour {

	private const int MaxRoomCountPage = 20;

	[SerializeField]
	private UILabel anyMessage;

	[SerializeField]
	private UIGrid grid;

	private List<RoomRowView> roomViews;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(MultiLobbyViewModel lobbyVM, MultiLobbyCommand lobbyCommand, bool isDisplayStageName) {
		this.roomViews = new List<RoomRowView>();
		lobbyVM.RoomInfos.Bind(OnUpdatedRoomList);
		SpawnRoomRow(lobbyCommand, isDisplayStageName);
	}

	private void OnUpdatedRoomList(object sender, Jackpot.ListChangedEventArgs<RoomInfo> e) {
		var roomInfos = (sender as Jackpot.BindableList<RoomInfo>).AsList();
		UpdateRoomList(roomInfos);
		anyMessage.gameObject.SetActive(roomInfos.Count == 0);
	}

	private void UpdateRoomList(List<RoomInfo> rooms) {
		// Rows are reused, not rebuilt: with 3 rooms, rows 0-2 are shown and rows 3-19 hidden;
		// with 25 rooms, only the first 20 appear.
		for (int i = 0; i < MaxRoomCountPage; i++) {
			if (i < rooms.Count) {
				this.roomViews[i].gameObject.SetActive(true);
				this.roomViews[i].UpdateView(rooms[i]);
			} else {
				this.roomViews[i].gameObject.SetActive(false);
			}
		}
	}

	private void SpawnRoomRow(MultiLobbyCommand lobbyCommand, bool isDisplayStageName) {
		for (int i = 0; i < MaxRoomCountPage; i++) {
			RoomRowView roomRow = RoomRowView.Spawn();
			roomRow.Initialize(lobbyCommand, isDisplayStageName);
			this.roomViews.Add(roomRow);

			Jalvezo.Utils.Unity.AddChild(this.grid.gameObject, roomRow.gameObject);
		}
		// The grid is laid out once, after all rows are added.
		this.grid.Reposition();
	}
}
