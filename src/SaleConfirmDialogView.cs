/*
 * Two-button confirmation dialog that runs the actions given to Intialize when its buttons are
 * pressed; Intialize must run before either button.
 */
using System;
using UnityEngine;

public class SaleConfirmDialogView : MonoBehaviour {

	System.Action positiveBtnAction;

	System.Action negativeBtnAction;

	public void Intialize( Action positiveBtnAction, Action negativeBtnAction ) {
		this.positiveBtnAction = positiveBtnAction;
		this.negativeBtnAction = negativeBtnAction;
	}

	public void OnPositiveBtn( ) {
		positiveBtnAction.Invoke( );
	}

	public void OnNegativeBtn( ) {
		negativeBtnAction.Invoke( );
	}
}
