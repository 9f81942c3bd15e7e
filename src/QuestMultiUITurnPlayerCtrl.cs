/*
 * Switches each frame between the own-turn indicator and the other-player indicator, based on
 * QuestMultiPuzzleCtrl's state. Each Enable method turns off the opposite indicator first, so at
 * most one is active, and both are off outside InTurn.
 */
using UnityEngine;
using Jalvezo.Common;

/// <summary>
/// 戦闘中のターンプレイヤー表示制御コンポーネンドクラス
/// </summary>
public class QuestMultiUITurnPlayerCtrl : MonoBehaviour {

	/// <summary>
	/// ターン開始直後は他プレイヤーターンの表示
	/// </summary>
	[SerializeField]
	[ObjectLabel("他プレイヤーターン時の表示物", typeof(GameObject))]
	private GameObject otherTurnComponents;

	/// <summary>
	/// 自プレイヤーターン開始と同時に自ターンの表示
	/// </summary>
	[SerializeField]
	[ObjectLabel("自ターン時の表示物", typeof(GameObject))]
	private GameObject yourTurnComponents;

	/// <summary>
	/// ターンオーナー名表示ラベル
	/// </summary>
	[SerializeField]
	[ObjectLabel("他プレイヤーターンの表示ラベル", typeof(LocalizeLabel))]
	private LocalizeLabel waitngLabel;

	/// <summary>
	/// プレイヤーナンバー表示ラベル
	/// </summary>
	[SerializeField]
	[ObjectLabel("他プレイヤーターンのプレイヤーNoラベル", typeof(UILabel))]
	private UILabel playerNumLabel;

	/// <summary>
	/// マルチ画面共通のパズルコントローラ
	/// </summary>
	[SerializeField]
	[ObjectLabel("MultiPuzzleCtrlコンポーネント", typeof(QuestMultiPuzzleCtrl))]
	private QuestMultiPuzzleCtrl puzzleCtrl;

	/// <summary>
	/// 自プレイヤーターンのプレイヤー数の表示を隠す
	/// </summary>
	private void DisableYourTurn() {
		if (yourTurnComponents.activeSelf) {
			yourTurnComponents.SetActive(false);
		}
	}

	/// <summary>
	/// 他プレイヤーターンのプレイヤー数の表示を消す
	/// </summary>
	private void DisableWaiting() {
		if (otherTurnComponents.activeSelf) {
			otherTurnComponents.SetActive(false);
		}
	}

	/// <summary>
	/// 自プレイヤーターンのプレイヤー数を表示する
	/// </summary>
	private void EnableYourTurn() {
		this.DisableWaiting();
		if (!yourTurnComponents.activeSelf) {
			yourTurnComponents.SetActive(true);
		}
	}

	/// <summary>
	/// 他プレイヤーターンのターン表示をする
	/// </summary>
	private void EnableWaiting() {
		this.DisableYourTurn();
		if (!otherTurnComponents.activeSelf) {
			// The owner's name and number are read only when the indicator turns on, so they stay
			// as first shown until it is hidden again.
			var num = puzzleCtrl.TurnOwnerPlayerNum;
			var name = puzzleCtrl.TunrOwnerPlayerNmae;

			otherTurnComponents.SetActive(true);
			waitngLabel.Translate(DictionaryKeys.Quest.MultiOtherPlayerTurn, name);
			// Player number 3 appears as "3P".
			playerNumLabel.text = num.ToString() + "P";
		}
	}

	// Use this for initialization
	void Start() {
		// Both indicators start hidden, so nothing shows before the first turn.
		DisableYourTurn();
		DisableWaiting();
	}

	// Update is called once per frame
	void Update() {
		// InTurn(エフェクト等敵の行動を表示中、勝利リザルト画面中)はどちらもオフ
		if (!puzzleCtrl.InTurn) {
			DisableYourTurn();
			DisableWaiting();
			return;
		}
		// 他プレイヤーターンフラグがオフであれば、自プレイヤーのターン
		if (puzzleCtrl.isMyTurn) {
			// 切断対応で中断処理が走っている間は自プレイヤーターンを隠す
			if (puzzleCtrl.UICtrl.IsEnableForceAttack) {
				// Only the own-turn indicator is hidden here; the waiting indicator is left as it
				// was.
				DisableYourTurn();
			} else {
				EnableYourTurn();
			}
		} else {
			EnableWaiting();
		}
	}
}
