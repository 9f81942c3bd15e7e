/*
 * Confirmation popup for accessory composition. It shows the current and required coin, and blocks
 * the Yes button when the player cannot pay. When the warning flag is set, Yes first asks for a
 * second confirmation.
 */
using System;
using UnityEngine;
using Jalvezo.Common;
using Peldaria;

public class AccessoryCompositionConfirmPopupController : MonoBehaviour {
	[SerializeField,ObjectLabel("現在のコイン", typeof(UILabel))]
	private UILabel currentCoin;

	[SerializeField,ObjectLabel("必要なコイン", typeof(UILabel))]
	private UILabel needCoin;

	[SerializeField, ObjectLabel("はいボタン", typeof(ButtonAction))]
	private ButtonAction allowButton;

	[SerializeField, ObjectLabel("いいえコイン", typeof(ButtonAction))]
	private ButtonAction denyButton;

	private bool isWarning;
	private Action allowEvent;
	private Action denyEvent;

	public void Init(int currentCoin, int needCoin, bool isWarning, Action allowEvent, Action denyEvent) {
		this.isWarning = isWarning;
		this.allowEvent = allowEvent;
		this.denyEvent = denyEvent;

		this.currentCoin.text = currentCoin.ToString();
		this.needCoin.text = needCoin.ToString();
		// With 500 coins and 800 needed, the cost turns red and Yes is disabled.
		if(currentCoin < needCoin) {
			this.needCoin.color = Color.red;
			allowButton.Enabled = false;
		}else {
			this.needCoin.color = Color.white;
			allowButton.Enabled = true;
		}
	}

	public void OnClickAllow() {
		// Does nothing if Init has not provided a callback.
		if (allowEvent != null) {
			if (isWarning) {
				// allowEvent runs only if the second popup's Yes is chosen; No just closes it.
				CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Accessory.WarningStartCompo), new PopupButton(DictionaryKeys.Common.No, CommonPopup.Instance.Close), new PopupButton(DictionaryKeys.Common.Yes, () =>{
					allowEvent();
					CommonPopup.Instance.Close();
				}));
			} else {
				allowEvent();
			}
		}
	}

	public void OnClickDeny() {
		if (denyEvent != null) {
			denyEvent();
		}
	}
}
