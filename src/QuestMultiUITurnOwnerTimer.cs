using UnityEngine;

/// <summary>
/// マルチクエストのターンオーナー表示UIのタイマー
/// </summary>
public class QuestMultiUITurnOwnerTimer : MonoBehaviour {

	/// <summary>
	/// 残り時間を表示するかしないかのスイッチ
	/// </summary>
	[SerializeField]
	[ObjectLabel("タイマー表示のコンポーネント", typeof(GameObject))]
	private GameObject components;

	/// <summary>
	/// ターンオーナーの経過時間を表示するラベル
	/// </summary>
	[SerializeField]
	[ObjectLabel("タイマーを表示するラベル", typeof(UILabel))]
	private UILabel timerLabel;

	/// <summary>
	/// QuestMultiPuzzleCtrl
	/// </summary>
	[SerializeField]
	[ObjectLabel("QuestMultiPuzzleCtrl", typeof(QuestMultiPuzzleCtrl))]
	private QuestMultiPuzzleCtrl puzzleCtrl;

	/// <summary>
	///  残り時間表示を非表示にする
	/// </summary>
	private void Hide() {
		if (components.activeSelf) {
			components.SetActive(false);
		}
	}

	/// <summary>
	///  残り時間表示を表示する
	/// </summary>
	private void Visible() {
		if (!components.activeSelf) {
			components.SetActive(true);
		}
	}

	// Use this for initialization
	void Start() {
		Hide();
	}
	
	// Update is called once per frame
	void Update() {
		var netTimer = puzzleCtrl.netTimer;

		// The countdown only shows on the local player's turn while the net timer waits for the
		// owner, and it is formatted to one decimal place, for example "4.3".
		if (puzzleCtrl.isMyTurn && netTimer.isWaitingOwner) {
			timerLabel.text = netTimer.OwnerCountDownTime.ToString("F1");
			Visible();
			return;
		}
		Hide();
	}
}
