using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// UIの初期化、共通UI制御、共通メッセージ表示などを行うUIコントローラ
/// </summary>
public abstract class BaseUICtrl : MonoBehaviour {
	/// <summary>
	/// 幅を最大化するオブジェクトのリスト
	/// </summary>
	public List<GameObject> MaximizeWidthObjects;

	/// <summary>
	/// UIのは初期化
	/// </summary>
	protected virtual void InitializeUI() {

	}

	/// <summary>
	/// 確認ダイアログの表示
	/// </summary>
	/// <param name="text">ダイアログ本文</param>
	/// <param name="btnText">ボタンのラベル</param>
	protected void ShowDiloag(string text, string btnText) {

	}

	/// <summary>
	/// 確認ダイアログの表示
	/// </summary>
	/// <param name="text">ダイアログ本文</param>
	/// <param name="okBtnText">OKボタンのラベル</param>
	/// <param name="cancelBtnText">キャンセルボタンのラベル</param>
	protected void ShowConfirmDiloag(string text, string okBtnText, string cancelBtnText) {

	}

	/// <summary>
	/// ローディングインジケーターの表示
	/// </summary>
	protected void ShowLoadingIndicator() {
	}

	/// <summary>
	/// ローディングインジケーターの非表示
	/// </summary>
	protected void DismissLoadingIndicator() {
	}
}
