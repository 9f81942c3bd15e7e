/*
 * Toggles an auto mode from a button: it swaps two images, sets a translated label and reports
 * each real change to a callback. An optional judge can block switching auto on, but switching off
 * is never blocked. The Enable property only drives the button component and is separate from the
 * auto state.
 */
using UnityEngine;
using Peldaria;
using System;
using Jalvezo.Common;

public class QuestAutoButtonController : MonoBehaviour
{
	[SerializeField, ObjectLabel("ボタン制御コンポーネント", typeof(ButtonAction))]
	private ButtonAction button = null;

	[SerializeField, ObjectLabel("オート状態画像", typeof(GameObject))]
	private GameObject enableImage = null;

	[SerializeField, ObjectLabel("非オート状態画像", typeof(GameObject))]
	private GameObject disableImage = null;

	[SerializeField, ObjectLabel("ラベル", typeof(GameObject))]
	private UILabel label = null;

	private Action<bool> stateChangeEvent;
	private Func<bool> buttonEnableJudgedMethod;
	/// <summary>
	/// Starts true so that the ChangeState(false) call in Start counts as a change and sets the
	/// images, label and callback once.
	/// </summary>
	private bool isEnable = true;
	public bool Enable
	{
		get
		{
			return this.button.Enabled;
		}
		set
		{
			if (this.button.Enabled != value)
			{
				this.button.Enabled = value;
			}
		}
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void SetEvent(Action<bool> onStateChange)
	{
		this.stateChangeEvent = onStateChange;
	}

	public void SetJudgedMethod(Func<bool> judgedMethod)
	{
		this.buttonEnableJudgedMethod = judgedMethod;
	}

	public void OnClickButton()
	{
		// The judge is consulted only when auto is off and the click would turn it on.
		if (this.buttonEnableJudgedMethod != null && !this.isEnable && !this.buttonEnableJudgedMethod())
		{
			return;
		}
		// Plays the confirming sound when switching on and the other sound when switching off.
		SoundManager.Instance.PostEvent((!this.isEnable) ? SoundEvents.Se.Common.PlayYes : SoundEvents.Se.Common.PlayNo);
		this.ChangeState(!this.isEnable);
	}

	public void CancelAuto()
	{
		this.ChangeState(false);
	}

	private void ChangeState(bool enable)
	{
		// Repeated calls with the same value do nothing, so the callback fires only on real
		// changes.
		if (this.isEnable != enable)
		{
			this.isEnable = enable;
			this.enableImage.SetActive(this.isEnable);
			this.disableImage.SetActive(!this.isEnable);
			// The label shows the key for the state a click would switch to, not the current
			// state.
			this.label.text = Localizer.Translate((!this.isEnable) ? "自動ON" : "自動OFF");
			if (this.stateChangeEvent != null)
			{
				this.stateChangeEvent(this.isEnable);
			}
		}
	}

	private void Start()
	{
		this.ChangeState(false);
	}
}
