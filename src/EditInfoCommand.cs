/*
 * Commands for editing one character of a party on the departure screen. They go through
 * EditInfoViewModel so its bindables notify the views. Edit mode opens with a party taken from the
 * ticket command plus the chosen slot and model. The scene jumps then hand the shared
 * DepartureEditInfo to DepartureEditService.
 */
using Peldaria;
using Jalvezo.Common;

/// <summary>
/// 編集情報の操作まとめ
/// </summary>
public class EditInfoCommand
{
	EditInfoViewModel editInfoVM;
	DepartureTicketCommand ticketCommand;

	public EditInfoCommand(
		EditInfoViewModel editCharaVM, 
		DepartureTicketCommand ticketCommand)
	{
		editInfoVM = editCharaVM;
		this.ticketCommand = ticketCommand;
	}

	public void EnableEditMode(int charaIndex, UnityEngine.GameObject model)
	{
		// Party is set before index and model, so party subscribers fire while CharaIndex and
		// Model still hold their previous values.
		editInfoVM.Party = ticketCommand.GetCloneParty();
		editInfoVM.CharaIndex = charaIndex;
		editInfoVM.Model = model;
	}

	public void DisableEditMode()
	{
		// Only the party is cleared; the index and model keep their last values.
		editInfoVM.Party = null;
	}

	public void SetEditParty(PersonBattleParty party)
	{
		editInfoVM.Party = party;
	}

	public void SetEditCharaIndex(int charaIndex)
	{
		editInfoVM.CharaIndex = charaIndex;
	}

	public void SetEditModel(UnityEngine.GameObject model)
	{
		editInfoVM.Model = model;
	}

	public long GetEditPartyId()
	{
		// This is valid only while a party is set; after DisableEditMode, Party is null.
		return editInfoVM.Party.id;
	}

	public int GetEditCharaIndex()
	{
		return editInfoVM.CharaIndex;
	}

	public void GotoAccessoryEquipScene()
	{
		DepartureEditService.GotoAccessoryEquip(editInfoVM.EditInfo);
	}

	public void GotoCharacterChangeScene(System.Action onChangedCharacter)
	{
		DepartureEditService.GotoCharacterEdit(editInfoVM.EditInfo, onChangedCharacter);
	}

	public void GotoPowerupScene()
	{
		DepartureEditService.GotoPowerup(editInfoVM.EditInfo);
	}

	public void GotoJobChangeScene(System.Action onChangedJob)
	{
		DepartureEditService.GotoJobChange<QuestDepartureSoloSceneController>(editInfoVM.EditInfo, onChangedJob);
	}

	public void OpenChangedToast()
	{
		var chara = editInfoVM.EditInfo.PartyCharacter;

		// The job name and character name are joined with no separator.
		string jobText = string.Format("{0}{1}", 
			chara.JobInfo.JobModel.Name,
			chara.CharacterInfo.master.Name);

		var message = Localizer.Translate(DictionaryKeys.Party.FinishSetChara, jobText);
		Toast.Open(message);
	}
}
