/*
 * Connects the party screen's status panels and 3D view to index changes on the view model. Init
 * initializes the three child controllers, giving the view model to the 3D one. It then registers
 * the two methods below as bindings for party and character index changes, and each binding
 * updates the marks, status views and 3D models in turn.
 */
using UnityEngine;

public class PartyController : MonoBehaviour
{
	[SerializeField]
	private PartyStatusController partyStatusController;
	[SerializeField]
	private PartyCharacterStatusTabView partyCharacterStatusView;
	[SerializeField]
	private Party3dController party3dController;
	[SerializeField]
	private GameObject leftButton;
	[SerializeField]
	private GameObject rightButton;
	[SerializeField]
	private GameObject[] currentPartyMarks = new GameObject[PartyInfo.MaxPartyCount];

	public void Init(PartyViewModel viewModel)
	{
		partyStatusController.Init();
		partyCharacterStatusView.Init();
		party3dController.Init(viewModel);

		viewModel.SetBindCurrentPartyIndex(UpdateCurrentParty);
		viewModel.SetBindCurrentPartyCharacterIndex(UpdateCurrentCharacter);
	}

	/// <summary>
	/// 現在のパーティ情報を更新
	/// </summary>
	private void UpdateCurrentParty(int oldIndex, int currentPartyIndex, PartyInfo partyInfo)
	{
		// Only the mark at the new party index stays active; all others are hidden.
		for (int i = 0; i < currentPartyMarks.Length; i++)
		{
			currentPartyMarks[i].SetActive(currentPartyIndex == i);
		}
		partyCharacterStatusView.UpdateParty(partyInfo.PersonBattleParty);
		partyStatusController.UpdateStatus(partyInfo.PersonBattleParty);
		party3dController.UpdateCurrentParty(oldIndex, currentPartyIndex);
	}

	/// <summary>
	/// 選択しているキャラクター情報を更新
	/// </summary>
	private void UpdateCurrentCharacter(int oldIndex, int currentCharacterIndex, PartyCharacterInfo charaInfo, PartyInfo partyInfo)
	{
		// The model may be null if it is still loading or was never requested; it is passed on as
		// is.
		partyCharacterStatusView.UpdateCharacter(
			currentCharacterIndex,
			party3dController.GetCharacterModel(charaInfo.ModelInfo));
		party3dController.UpdateCurrentCharacter(oldIndex, currentCharacterIndex);
	}

	void Awake()
	{
		this.enabled = false;
	}
}
