/*
 * Popup that lists an accessory's effect slots and lets the player pick one to overwrite. Init
 * fills each label at its effect's slot position and resets SlotNum to -1 and IsAllow to false.
 * Each slot button stores its index and opens a confirmation popup on the stack. The confirmation
 * receives this controller, so it can set IsAllow and disable these buttons. The close button
 * disables the buttons and closes only this popup.
 */
using UnityEngine;

using System;
using Jalvezo.Common;

/// <summary>
/// アクセサリ効果上書きスロット選択ポップアップ
/// </summary>
public class AccessoryOverwritePopupController : AccessoryDetailBaseController
{
	[SerializeField]
	[ObjectLabel( "覚醒効果", typeof(UILabel) )]
	private UILabel[] effectLabels = new UILabel[AccessoryThumbnailController.MaxSlot];

	[SerializeField]
	[ObjectLabel( "ボタン", typeof(ButtonAction) )]
	private ButtonAction[] buttons = new ButtonAction[ButtonMax];

	private static readonly string ConfirmPopupPath = "Default/Prefabs/UI/AccessoryComposition/AccessoryOverwriteConfirmPopup";

	private static readonly int ButtonMax = 4;

	//選択されたスロット番号
	public int SlotNum { get; private set; }

	//上書きが許可されたか
	public bool IsAllow { get; set; }

	public void Init( Peldaria.PersonAccessory accessory )
	{
		base.Init( accessory );
		this.SetEffectLabel();
		// -1 marks that no slot has been chosen yet.
		this.SlotNum = -1;
		this.IsAllow = false;
	}

	public void OnClickClose()
	{
		this.Close();
	}

	public void OnClickSlot1()
	{
		this.SelectSlot( 0 );
	}

	public void OnClickSlot2()
	{
		this.SelectSlot( 1 );
	}

	public void OnClickSlot3()
	{
		this.SelectSlot( 2 );
	}

	public void DisableButtons()
	{
		foreach( var button in this.buttons )
		{
			button.Enabled = false;
		}
	}

	private void Close()
	{
		this.DisableButtons();
		CustomStackPopupManager.Instance.Close();
	}

	private void SetEffectLabel()
	{
		foreach( var effect in this.accessory.slot_effects )
		{
			// SlotPosition indexes the label array, so it must be below MaxSlot. Slots that have
			// no effect keep whatever text their labels already show.
			this.effectLabels[effect.SlotPosition].text = effect.EffectDescription;
		}
	}

	private void EnableButtons()
	{
		foreach( var button in this.buttons )
		{
			button.Enabled = true;
		}
	}

	private void SelectSlot( int slotNum )
	{
		this.SlotNum = slotNum;
		GameObject popupObject = CustomStackPopupManager.Instance.Open( ConfirmPopupPath, (Action)null );
		AccessoryOverwriteConfirmController confirmController = popupObject.GetComponent<AccessoryOverwriteConfirmController>();
		// The confirmation is given this controller, so its allow and deny handlers write IsAllow
		// back here, and a caller can then read both SlotNum and IsAllow.
		confirmController.Init( this, this.accessory.slot_effects[this.SlotNum].EffectDescription );
	}

	/// <summary>
	/// Schedules the buttons to be enabled after a 0.3 delay rather than at once.
	/// </summary>
	private void Awake()
	{
		//一定時間後にボタンを有効化する
		TimeManager.Instance.Add( 0.3f, EnableButtons );
	}
}
