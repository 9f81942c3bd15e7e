/*
 * Wraps a tappable area for a forced attack, together with a view that hints at the attack and an
 * emphasis effect label. Enable and Disable switch the input and the hint view together, and both
 * hide the effect. ShowEmphasis and HideEmphasis change the effect only when its active state
 * differs. A click runs the callback that SetEvent last stored, and does nothing if none was set.
 */
using UnityEngine;
using Jalvezo.Common;
using System;
using Jalvezo.Utils;

public class QuestUIForceAttackButton : MonoBehaviour
{
	[ObjectLabel("エリアの入力制御コンポーネント", typeof(ButtonAction))]
	[SerializeField]
	private ButtonAction inputArea;

	public ButtonAction InputArea
	{
		get { return this.inputArea; }
	}

	[SerializeField]
	[ObjectLabel("攻撃示唆表示", typeof(GameObject))]
	private GameObject attackView;

	public bool IsEnable
	{
		get { return this.inputArea.Enabled; }
	}

	[ObjectLabel("演出用ラベル制御コンポーネント", typeof(ForceAttackEffectController))]
	[SerializeField]
	private ForceAttackEffectController effectLabel;

	private System.Action clickEvent;

	public Vector3 AttackViewPosition
	{
		get
		{
			// Reads the first UIRect found under the hint view, so the view must contain one for
			// this property to work.
			var position = Unity.GetNGUIScreenPosition(this.attackView.GetComponentInChildren<UIRect>(), 640f);
			return position;
		}
	}

	/// <summary>
	/// クリックした際に実行されるイベントを設定する
	/// </summary>
	/// <param name="clickEvent">Click event.</param>
	public void SetEvent(System.Action clickEvent)
	{
		this.clickEvent = clickEvent;
	}

	/// <summary>
	/// ボタンを押した時の処理
	/// </summary>
	public void OnClickButton()
	{
		if (this.clickEvent != null)
		{
			this.clickEvent();
		}
	}

	/// <summary>
	/// 入力を有効化する
	/// </summary>
	public void Enable()
	{
		this.effectLabel.Hide();
		this.inputArea.Enabled = true;
		this.attackView.SetActive(true);
	}

	/// <summary>
	/// 入力を無効化する
	/// </summary>
	public void Disable()
	{
		this.effectLabel.Hide();
		this.inputArea.Enabled = false;
		this.attackView.SetActive(false);
	}

	/// <summary>
	/// 演出用を表示する
	/// </summary>
	public void ShowEmphasis()
	{
		// Checks activeSelf first so repeated calls do not call Show again on an effect that is
		// already active.
		if (!this.effectLabel.gameObject.activeSelf)
		{
			this.effectLabel.Show();
		}
	}

	/// <summary>
	/// 演出用を非表示にする
	/// </summary>
	public void HideEmphasis()
	{
		if (this.effectLabel.gameObject.activeSelf)
		{
			this.effectLabel.Hide();
		}
	}
}
