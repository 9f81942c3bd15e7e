/*
 * Confirms the overwrite of the effect slot chosen in the slot selection popup, and shows the
 * effect text passed to Init. Allow marks the owning popup as allowed, disables its buttons and
 * closes every stacked popup. Deny marks it as not allowed and closes only this popup. The buttons
 * are enabled after a 0.3 delay from Awake and are disabled again after either choice.
 */
using UnityEngine;

using Jalvezo.Common;

/// <summary>
/// アクセサリ効果上書き確認ポップアップ
/// </summary>
public class AccessoryOverwriteConfirmController : MonoBehaviour
{
	[SerializeField]
	[ObjectLabel( "上書きする効果のラベル", typeof(UILabel) )]
	private UILabel label;

	private AccessoryOverwritePopupController controller;

	/// <summary>
	/// The array is sized by ButtonMax, which is 2. Static fields are set before instance fields,
	/// so its later declaration still works.
	/// </summary>
	[SerializeField]
	[ObjectLabel( "ボタン", typeof(ButtonAction) )]
	private ButtonAction[] buttons = new ButtonAction[ButtonMax];

	private static readonly int ButtonMax = 2;

	public void Init( AccessoryOverwritePopupController controller, string discription )
	{
		this.controller = controller;
		this.label.text = discription;
	}

	public void OnClickAllow()
	{
		this.controller.IsAllow = true;
		this.controller.DisableButtons();
		// CloseAll also removes the slot selection popup underneath, because the choice is final.
		CustomStackPopupManager.Instance.CloseAll();
		// Disabling the buttons stops a second tap from repeating the choice while the popup
		// closes.
		this.DisableButtons();
	}

	public void OnClickDeny()
	{
		this.controller.IsAllow = false;
		CustomStackPopupManager.Instance.Close();
		this.DisableButtons();
	}

	private void EnableButtons()
	{
		foreach( var button in this.buttons )
		{
			button.Enabled = true;
		}
	}

	private void DisableButtons()
	{
		foreach( var button in this.buttons )
		{
			button.Enabled = false;
		}
	}

	private void Awake()
	{
		//一定時間後にボタンを有効化する
		TimeManager.Instance.Add( 0.3f, EnableButtons );
	}
}
