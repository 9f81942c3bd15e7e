using Peldaria;
using UnityEngine;

/// <summary>
/// A UILabel whose text comes from the dictionary: the key set on the object (or given to Translate)
/// is looked up with Localizer.Translate.
/// </summary>
public class LocalizeLabel : MonoBehaviour
{
	[SerializeField]
	private string key;

	private UILabel label;

	/// <summary>The label this shows its text in.</summary>
	public UILabel Label
	{
		get {
			if (label == null) {
				label = GetComponent<UILabel>();
				if (label == null) {
					label = gameObject.AddComponent<UILabel>();
				}
			}
			return label;
		}
	}

	/// <summary>Shows the dictionary text of key, formatted with args.</summary>
	public void Translate(string key, params object[] args)
	{
		this.key = key;
		Label.text = Localizer.Translate(key, args);
	}

	/// <summary>Shows text as it is.</summary>
	public void SetText(string text)
	{
		Label.text = text;
	}

	private void Start()
	{
		if (!string.IsNullOrEmpty(key) && string.IsNullOrEmpty(Label.text)) {
			Label.text = Localizer.Translate(key);
		}
	}
}
