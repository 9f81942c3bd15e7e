/*
 * Sets the text of a speech-balloon label. It can set the text directly, or set a localized result
 * message built from a description.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// 吹き出しコントローラ
/// </summary>
public class AccessoryCompositionBalloonController : MonoBehaviour {
	#region __Properties

	[SerializeField]
	[ObjectLabel("セリフ", typeof(UILabel))]
	UILabel message;

	#endregion __Properties

	#region Public Method

	/// <summary>
	/// テキストをセットします。
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetText(string text){
		message.text = text;
	}

	public void SetResultText(string description){
		// The description fills the localized template.
		string text = Localizer.Translate(DictionaryKeys.Accessory.ResultArousal, description);
		message.text = text;
	}

	#endregion Public Method
}
