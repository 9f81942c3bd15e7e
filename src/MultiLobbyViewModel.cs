/*
 * Holds the bindable room list that MultiLobbyCommand fills and the list view watches.
 */
using Jackpot;
using UnityEngine;

/// <summary>
/// マルチロビューのViewModel
/// </summary>
public class MultiLobbyViewModel {

	public MultiLobbyViewModel() {
		this.RoomInfos = new BindableList<RoomInfo>();
	}

	public BindableList<RoomInfo> RoomInfos { get; private set; }
}
