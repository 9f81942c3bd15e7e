using UnityEngine;
/// <summary>
/// Shows one accessory effect slot made of an icon, a text label and an optional extension object.
/// Set and Empty switch the icon together with the text. SetText, SetColor and SetTextEffect change
/// only the label, so a slot can be restyled without touching its icon.
/// </summary>
public class AccessoryEffectDetailController : MonoBehaviour
{
	/// <summary>
	/// 覚醒アイコン
	/// </summary>
	[ObjectLabelAttribute("覚醒アイコン", typeof(GameObject))]
	[SerializeField]
	protected GameObject icon;
	/// <summary>
	/// 説明用ラベル
	/// </summary>
	[ObjectLabelAttribute("説明用ラベル", typeof(UILabel))]
	[SerializeField]
	protected UILabel textLabel;
	/// <summary>
	/// 拡張オブジェクト
	/// </summary>
	[ObjectLabelAttribute("拡張オブジェクト", typeof(GameObject))]
	[SerializeField]
	protected GameObject extendObject;

	/* ------- protected ------ */
	protected static readonly string EmptyText = "---";

	/* ------- public method ------ */
	public void Set (string discription)
	{
		icon.SetActive(true);
		textLabel.text = discription;
	}

	public void Empty ()
	{
		icon.SetActive(false);
		textLabel.text = EmptyText;
	}

	public void SetText(string text)
	{
		textLabel.text = text;
	}

	public void SetColor(Color color)
	{
		textLabel.color = color;
	}

	public void SetTextEffect(UILabel.Effect effect)
	{
		textLabel.effectStyle = effect;
	}

	public void ShowExtendObject()
	{
		// extendObject may be left unassigned, and then both show and hide do nothing.
		if (extendObject != null) {
			extendObject.SetActive(true);
		}
	}

	public void HideExtendObject()
	{
		if (extendObject != null) {
			extendObject.SetActive(false);
		}
	}
}
