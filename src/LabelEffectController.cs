using UnityEngine;

/// <summary>
/// An effect that shows a text on its label (skill names, chain counts, counters).
/// </summary>
public class LabelEffectController : MonoBehaviour
{
	[SerializeField]
	private UILabel label;

	public UILabel Label { get { return label; } }

	public string Text
	{
		get { return label.text; }
		set { label.text = value; }
	}
}
