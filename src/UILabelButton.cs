using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// A button with a text label: its ButtonAction takes the taps (Enabled turns it on or off), its
/// label shows the text.
/// </summary>
public class UILabelButton : MonoBehaviour
{
	public ButtonAction buttonAction;

	public UILabel label;
}
