using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// マルチロビーのフッタ部分
/// </summary>
public class MultiLobbyFooterView : MonoBehaviour {

	private MultiLobbyCommand lobbyCommand;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(MultiLobbyCommand lobbyCommand) {
		this.lobbyCommand = lobbyCommand;
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnBackBtn() {
		// Unsubscribing before the disconnect keeps the disconnect event from opening the error
		// toast.
		lobbyCommand.UnsubscribeRoomList();
		lobbyCommand.GotoPrevScene();
	}
}
