using System;
using UnityEngine;

/// <summary>
/// One button of a popup: its label (a dictionary key or text, shown through LocalizeLabel) and what
/// a press does.
/// </summary>
[Serializable]
public class PopupButton
{
	[SerializeField]
	private string label;

	private Action callback;

	public PopupButton(string label, Action callback)
	{
		this.label = label;
		this.callback = callback;
	}

	public string Label { get { return label; } }

	public Action Callback { get { return callback; } }

	/// <summary>Runs the press action, if any.</summary>
	public void CallBack()
	{
		if (callback != null) {
			callback();
		}
	}
}
