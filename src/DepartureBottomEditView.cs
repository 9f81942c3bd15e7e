/*
 * Shows the bottom edit popup while the view model holds an edit party. Initialize stores the view
 * model, command and change callbacks, subscribes to party and character index changes, then
 * starts closed. A non-null party opens the popup at the area's position and shows the edited
 * character's name, and each index change refreshes that name. The buttons only forward to the
 * edit command; the character and job change callbacks go to their screens.
 */
using System;
using UnityEngine;
using Peldaria;

/// <summary>
/// The departure screen's bottom popup for the character being edited: opens while a party is
/// being edited, and leads to the accessory, character change, powerup and job change screens.
/// </summary>
public class DepartureBottomEditView : MonoBehaviour
{
	[SerializeField]
	private GameObject popup;

	[SerializeField]
	private UILabel characterNameLabel;

	private UIWidget area;
	private EditInfoViewModel editInfoVM;
	private EditInfoCommand editCommand;
	private Action onChangedCharacter;
	private Action onChangedJob;

	public bool IsOpen { get; private set; }

	public void Initialize(UIWidget area, EditInfoViewModel editInfoVM, EditInfoCommand editCommand, Action onChangedCharacter, Action onChangedJob)
	{
		this.area = area;
		this.editInfoVM = editInfoVM;
		this.editCommand = editCommand;
		this.onChangedCharacter = onChangedCharacter;
		this.onChangedJob = onChangedJob;
		editInfoVM.BindParty(OnChangedEditParty);
		editInfoVM.BindCharaIndex(OnChangedCharaIndex);
		// Starts closed; only a party change reported after this line opens it.
		SetOpen(false);
	}

	public void OnCloseBtn()
	{
		editCommand.DisableEditMode();
	}

	public void OnClickAccessory()
	{
		editCommand.GotoAccessoryEquipScene();
	}

	public void OnClickCharacterChange()
	{
		editCommand.GotoCharacterChangeScene(onChangedCharacter);
	}

	public void OnClickPowerup()
	{
		editCommand.GotoPowerupScene();
	}

	public void OnClickJobChange()
	{
		editCommand.GotoJobChangeScene(onChangedJob);
	}

	private void OnChangedEditParty(object sender, Jackpot.PropertyChangedEventArgs<PersonBattleParty> e)
	{
		SetOpen(e.NewValue != null);
	}

	private void OnChangedCharaIndex(object sender, Jackpot.PropertyChangedEventArgs<int> e)
	{
		ShowCharacter();
	}

	private void SetOpen(bool isOpen)
	{
		IsOpen = isOpen;
		popup.SetActive(isOpen);
		if (isOpen)
		{
			// With no area, the popup keeps its current position.
			if (area != null)
				popup.transform.position = area.transform.position;
			ShowCharacter();
		}
	}

	private void ShowCharacter()
	{
		var chara = editInfoVM.EditInfo.PartyCharacter;
		// With no edited character or no character info, the label is cleared so it does not show
		// a stale name.
		characterNameLabel.text = chara != null && chara.CharacterInfo != null ? chara.CharacterInfo.master.Name : string.Empty;
	}
}
