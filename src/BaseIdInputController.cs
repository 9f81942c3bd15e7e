using System;
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

public class BaseIdInputController : MonoBehaviour {
	private const string DefaultChar = "";

	/// <summary>
	/// 数字ボタン
	/// 共通化のため表示名を「Num_0」にして、 名前からとるようにしている
	/// 未設定の時は00000にする
	/// </summary>
	[SerializeField]
	private List<GameObject> buttons;

	/// <summary>
	/// 決定ボタン
	/// </summary>
	[SerializeField]
	private GameObject submitButton;

	/// <summary>
	/// 戻るボタン
	/// 未設定の時は表示しない
	/// </summary>
	[SerializeField]
	private GameObject backButton;

	/// <summary>
	/// IDを表示するラベル
	/// </summary>
	[SerializeField]
	private UILabel display;

	#region Input Limit

	/// <summary>
	/// ID最低桁数
	/// メッセージに出す
	/// </summary>
	[SerializeField, BoolLabel("最小桁数を設定するか")]
	private bool EnableMinLimit;

	[SerializeField, IntLabel("入力最小桁数")]
	private int minDigits;

	[SerializeField, BoolLabel("最大桁数を設定するか")]
	private bool EnableMaxLimit;

	[SerializeField, IntLabel("入力最大桁数")]
	private int maxDigits;

	/// <summary>
	/// ID最大桁数
	/// 未設定の時は無限
	/// </summary>
	#endregion

	/// <summary>
	/// ViewModel
	/// </summary>
	private IdInputViewModel viewModel;

	/// <summary>
	/// Command
	/// </summary>
	private IdInputCommand command;

	/// <summary>
	/// 決定時イベント
	/// 値を渡せるように、デリゲートを定義している
	/// </summary>
	private Action<string> onSubmitEventHandler = null;

	/// <summary>
	/// 戻るボタン押下時イベント
	/// </summary>
	private Action onBackEventHandler;


	/// <summary>
	/// 初期化。必ず呼ぶ必要はある。
	/// </summary>
	public void Initialize(string defaultString = DefaultChar) {
		viewModel = new IdInputViewModel();
		command = new IdInputCommand(viewModel);

		// Bound before the first UpdateId so the initial value already drives the display and
		// button states.
		viewModel.Id.Bind(UpdateView);

		command.UpdateId(defaultString);
	}


	/// <summary>
	/// 数字ボタンを押された時の処理
	/// </summary>
	/// <param name="numButton"></param>
	public void OnNumberClick(GameObject numButton) {
		// The digit comes from the button's object name, so each button must be named as the digit
		// it enters.
		string num = numButton.name;
		command.ConcatId(num);
	}

	/// <summary>
	/// バックボタン押された時
	/// </summary>
	public void OnClearClick() {
		command.UpdateId(string.Empty);
	}

	/// <summary>
	/// 決定ボタン
	/// </summary>
	public void OnSubmitClick() {
		if (onSubmitEventHandler != null) {
			// Submits the label text, so the value is whatever UpdateView last displayed.
			onSubmitEventHandler(display.text);
		}
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnBackClick() {
		if (onBackEventHandler != null) {
			onBackEventHandler();
		}
	}

	/// <summary>
	/// バックボタンを有効にするか
	/// </summary>
	/// <param name="enable"></param>
	public void EnableBackButton(bool enable) {
		backButton.SetActive(enable);
	}

	/// <summary>
	/// Submit時のイベントをセットする
	/// </summary>
	/// <param name="onSubmit">入力した値が渡せる</param>
	public void SetOnSubmitEvent(Action<string> onSubmit) {
		onSubmitEventHandler = onSubmit;
	}

	/// <summary>
	/// Back時のイベントをセットする
	/// </summary>
	/// <param name="onBack"></param>
	public void SetOnBackEvent(Action onBack) {
		onBackEventHandler = onBack;
	}

	#region private methods

	/// <summary>
	/// ViewModelが値変更の通知をしたときに呼ばれる処理
	/// </summary>
	/// <param name="sender">ViewModel</param>
	/// <param name="e">ViewModelが渡す値</param>
	private void UpdateView(object sender, Jackpot.PropertyChangedEventArgs<string> e) {
		// Only update notifications change the view; other kinds are ignored.
		if (e.Kind != Jackpot.PropertyChangedEventKind.Update) {
			return;
		}

		string newId = e.NewValue;

		// All digit buttons are re-enabled first so that shortening the ID below the maximum
		// unlocks them again.
		EnableNumButtons(true);
		if (EnableMinLimit && newId.Length < minDigits) {
			submitButton.GetComponent<ButtonAction>().Enabled = false;
		} else {
			submitButton.GetComponent<ButtonAction>().Enabled = true;
		}

		// At or above maxDigits every digit button is disabled, e.g. with maxDigits 8 an
		// 8-character ID accepts no more input.
		if (EnableMaxLimit && newId.Length >= maxDigits) {
			EnableNumButtons(false);
		}

		display.text = newId;
	}

	/// <summary>
	/// すべての数字ボタンの有効化
	/// </summary>
	/// <param name="enable">有効にするか</param>
	private void EnableNumButtons(bool enable) {
		foreach (var button in buttons) {
			button.GetComponent<ButtonAction>().Enabled = enable;
		}
	}

	#endregion
}
