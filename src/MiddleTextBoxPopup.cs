using System;
using UnityEngine;

/// <summary>
/// A popup with a text box of a few lines and send / cancel buttons; send hands the typed text to
/// the caller.
/// </summary>
public class MiddleTextBoxPopup : MonoBehaviour
{
	[SerializeField]
	private UIInput input;

	private Action<string> onSubmit;
	private Action onCancel;

	public void Initialize(string defaultMessage, Action<string> onSubmit, Action onCancel)
	{
		this.onSubmit = onSubmit;
		this.onCancel = onCancel;
		input.value = defaultMessage;
	}

	public void OnClickSubmit()
	{
		if (onSubmit != null) {
			onSubmit(input.value);
		}
	}

	public void OnClickCancel()
	{
		if (onCancel != null) {
			onCancel();
		}
	}
}
