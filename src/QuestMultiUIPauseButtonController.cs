/*
 * Shows the pause button at all times during other players' turns; during this client's own turn,
 * it shows the button only when the puzzle controller allows pausing.
 */
using UnityEngine;

/// <summary>
/// 画面右上の「一時停止ボタン」を制御するコンポーネントクラス。
/// QuestMultiPuzzleCtrl に紐付く必要がある。
/// </summary>
public class QuestMultiUIPauseButtonController : PauseButtonController {

	private QuestMultiPuzzleCtrl multiPuzzleController;

	private void Start() {
		// Update relies on this cast, so puzzleController must be a QuestMultiPuzzleCtrl.
		this.multiPuzzleController = this.puzzleController as QuestMultiPuzzleCtrl;
	}

	private void Update() {
		// 自分のターンの時はパズルコントローラーの状態によって変更する
		// 他プレイヤーのターン終了時にパズルコントローラーの状態が変わるのが遅いので、対応を入れた
		if (this.multiPuzzleController.isMyTurn) {
			if (this.puzzleController.CanPressPauseButton != this.pauseButton.gameObject.activeSelf) {
				this.pauseButton.gameObject.SetActive(this.puzzleController.CanPressPauseButton);
			}
		} else { // 他プレイヤーターンの時は表示する
			this.pauseButton.gameObject.SetActive(true);
		}
	}
}
