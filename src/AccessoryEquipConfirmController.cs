/*
 * Shows a bottom popup that compares the currently equipped accessory with the one about to be
 * equipped, and asks the player to confirm. Init fills both detail panels and builds the popup
 * content on the first call only. It then stores the caller's allow and deny callbacks, wires the
 * popup buttons to them and opens the popup. Deny runs its callback and closes the popup, while
 * allow only runs its callback. Closing the popup calls Hide, which deactivates the object and
 * clears IsShow.
 */
using UnityEngine;

using System;

/// <summary>
/// アクセサリ装備確認ポップアップ
/// </summary>
public class AccessoryEquipConfirmController : MonoBehaviour
{	
	[SerializeField]
	[ObjectLabel( "ポップアップの制御コンポーネント", typeof(BottomViewPopup) )]
	private BottomViewPopup bottomViewController;

	[SerializeField]
	[ObjectLabel( "元のアクセサリの詳細", typeof(AccessoryDetailController) )]
	private AccessoryDetailController currentController;

	[SerializeField]
	[ObjectLabel( "装備するアクセサリの詳細", typeof(AccessoryDetailController) )]
	private AccessoryDetailController nextEquipController;

	public bool IsShow{ get; private set; }

	private BottomViewPopupCommonController bottomViewContent;

	//上矢印ボタンのイベント
	private Action onClickArrowButtonEvent;
	//×ボタンのイベント
	private Action onClickDenyButtonEvent;


	public void Init( Peldaria.PersonAccessory currentAccessory, Peldaria.PersonAccessory nextEquipAccessory, Action allowEvent, Action denyEvent )
	{
		// A null current accessory means nothing is equipped, so that panel is cleared instead of
		// initialised.
		if( currentAccessory != null ){
			this.currentController.Init( currentAccessory );
		}else{
			this.currentController.SetEmpty();
		}

		this.nextEquipController.Init( nextEquipAccessory );

		// The content is built once and reused, so later Init calls only replace the button
		// handlers and reopen the popup.
		if( this.bottomViewContent == null ){
			this.bottomViewContent = this.bottomViewController.SetCommon( null, OnClose );
			this.bottomViewContent.Init( Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Accessory.ConfirmEquipAccessory), null, null );
		}
		
		this.onClickArrowButtonEvent = () => {
			if (allowEvent != null) {
				allowEvent ();
			}
		};
		
		this.onClickDenyButtonEvent = () => {
			if( denyEvent != null ){
				denyEvent ();
			}
			this.bottomViewController.Close ();
		};
		
		// The buttons call through the public methods, so each tap runs the actions stored by the
		// most recent Init.
		this.bottomViewContent.SetAllowButtonClickEvent( () => {
			this.OnClickArrowButton();
		});
		this.bottomViewContent.SetDenyButtonClickEvent( () => {
			this.OnClickDenyButton();
		});
		this.bottomViewController.Open();
	}
	
	public void Show()
	{
		this.gameObject.SetActive( true );
		this.IsShow = true;
	}
	
	public void Hide()
	{
		this.gameObject.SetActive( false );
		this.IsShow = false;
	}
	
	public void OnClickArrowButton()
	{
		if( this.onClickArrowButtonEvent != null )
		{
			this.onClickArrowButtonEvent();
		}
	}
	
	public void OnClickDenyButton()
	{
		if( this.onClickDenyButtonEvent != null )
		{
			this.onClickDenyButtonEvent();
		}
	}
	
	private void OnClose()
	{
		this.Hide();
	}
}
