using UnityEngine;
using System;

/// <summary>
/// クエストUIを制御するクラス
/// </summary>
public class QuestUIView : MonoBehaviour
{
	/// <summary>
	/// ポーズが実行された時のイベント
	/// </summary>
	/// <value>The pause handler.</value>
	public System.Action PauseHandler { get; set; }

    /// <summary>
    /// 一時停止ボタンを押した時の処理
    /// </summary>
	public void OnClickPause()
	{
		// With no handler set, pressing pause does nothing.
		if (this.PauseHandler != null)
		{
			this.PauseHandler();
		}
	}
}
