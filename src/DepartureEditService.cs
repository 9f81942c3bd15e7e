using System;
using Peldaria;

/// <summary>
/// Opens the edit screens (accessory, character change, powerup, job change) from the departure
/// screen for the character being edited.
/// </summary>
public static class DepartureEditService
{
	public static void GotoAccessoryEquip(DepartureEditInfo editInfo)
	{
		var param = AccessoryEquipSceneController.CreateParams(editInfo.CharaIndex, editInfo.PartyCharacter);
		SceneManager.OpenModalScene(SceneName.AccessoryEquip, param);
	}

	public static void GotoCharacterEdit(DepartureEditInfo editInfo, Action onChangedCharacter)
	{
		var param = PartyEditSceneController.CreateParams(editInfo.PartyCharacter.CharacterInfo, editInfo.Party, onChangedCharacter);
		SceneManager.OpenModalScene(SceneName.PartyEdit, param);
	}

	public static void GotoPowerup(DepartureEditInfo editInfo)
	{
		var chara = editInfo.PartyCharacter;
		var param = PowerupSceneController.CreateParams(chara.CharacterInfo, chara.JobInfo, editInfo.Model);
		SceneManager.OpenModalScene(SceneName.Powerup, param);
	}

	/// <typeparam name="T">The scene the job change returns to.</typeparam>
	public static void GotoJobChange<T>(DepartureEditInfo editInfo, Action onChangedJob)
	{
		var param = JobChangeSceneController.CreateParams(editInfo.Party, editInfo.PartyCharacter.CharacterInfo, typeof(T), onChangedJob);
		SceneManager.OpenModalScene(SceneName.JobChange, param);
	}
}
