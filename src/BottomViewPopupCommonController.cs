using System;
using UnityEngine;

/// <summary>
/// The plain content of a bottom popup: a message with an allow and a deny button, each calling
/// its handler.
/// </summary>
public class BottomViewPopupCommonController : MonoBehaviour
{
	[SerializeField]
	private UILabel messageLabel;

	private Action allowEvent;
	private Action denyEvent;

	public void Init(string message, Action allowEvent, Action denyEvent)
	{
		messageLabel.text = message;
		this.allowEvent = allowEvent;
		this.denyEvent = denyEvent;
	}

	public void SetAllowButtonClickEvent(Action allowEvent)
	{
		this.allowEvent = allowEvent;
	}

	public void SetDenyButtonClickEvent(Action denyEvent)
	{
		this.denyEvent = denyEvent;
	}

	public void OnClickAllowButton()
	{
		if (allowEvent != null)
			allowEvent();
	}

	public void OnClickDenyButton()
	{
		if (denyEvent != null)
			denyEvent();
	}
}
