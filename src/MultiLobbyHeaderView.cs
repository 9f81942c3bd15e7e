/*
 * Header of the lobby: it shows the title and the current difficulty, and opens a difficulty
 * picker whose choice is forwarded to MultiLobbyCommand.ChangeDifficulty. The current difficulty
 * is kept locally and drives the icons.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// マルチロビーのヘッダ部分
/// </summary>
public class MultiLobbyHeaderView : MonoBehaviour {

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private ButtonAction difficultyBtn;

	[SerializeField]
	private GameObject difficultyNormal;

	[SerializeField]
	private GameObject difficultyHard;

	[SerializeField]
	private GameObject difficultyVeryHard;


	private int areaId;
	private Peldaria.DifficultyCode difficulty;
	private MultiLobbyCommand lobbyCommand;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(string lobbyTitle, int areaId, Peldaria.DifficultyCode difficulty, MultiLobbyCommand lobbyCommand) {
		this.areaId = areaId;
		this.difficulty = difficulty;
		this.lobbyCommand = lobbyCommand;
		this.title.text = lobbyTitle;
		UpdateDifficulty();
	}

	public void OnDifficultyBtn() {
		GameObject difficultySelecter = CustomStackPopupManager.Instance.Open(
			"Default/Prefabs/UI/Common/DifficultySelecterView");
		DifficultySelecterView selecter = difficultySelecter.GetComponent<DifficultySelecterView>();
		selecter.Initialize(areaId, difficulty, OnSelectDifficulty);
	}

	/// <summary>
	/// At most one of the three icons is active; special activates none of them and also hides the
	/// picker button.
	/// </summary>
	private void UpdateDifficulty() {
		difficultyNormal.SetActive(difficulty == Peldaria.DifficultyCode.normal);
		difficultyHard.SetActive(difficulty == Peldaria.DifficultyCode.hard);
		difficultyVeryHard.SetActive(difficulty == Peldaria.DifficultyCode.veryhard);

		// 特殊クエストでは難易度選択ボタンは非表示
		difficultyBtn.gameObject.SetActive(difficulty != Peldaria.DifficultyCode.special);
	}

	private void OnSelectDifficulty(Peldaria.DifficultyCode difficulty) {
		// Picking the current difficulty only closes the popup; otherwise the icons update at once
		// and the popup is closed from the callback given to ChangeDifficulty.
		if (this.difficulty == difficulty) {
			CustomStackPopupManager.Instance.Close();
			return;
		}

		this.difficulty = difficulty;
		UpdateDifficulty();
		lobbyCommand.ChangeDifficulty(difficulty, () => { CustomStackPopupManager.Instance.Close(); });
	}
}
