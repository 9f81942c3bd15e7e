/*
 * Back button that first undoes a helper choice. With a helper selected it clears the helper
 * through the ticket command; otherwise it leaves the departure screen.
 */
using Peldaria;
using Jackpot;
using UnityEngine;

/// <summary>
/// クエスト出発前用の戻るボタン
/// </summary>
public class QuestDepartureBackBtnView : MonoBehaviour
{
	private DepartureTicketCommand ticketCommand;
	private bool hasSelectedHelper = false;

	public void Initialize(
		DepartureTicketCommand ticketCommand, DepartureTicketViewModel ticketVM)
	{
		this.ticketCommand = ticketCommand;
		ticketVM.BindHelper(OnChangedSelectHelper);
	}

	public void OnBackBtn()
	{
		if (this.hasSelectedHelper)
			this.ticketCommand.UpdateHelper(null);
		else
			this.ticketCommand.GotoPrevScene();
	}

	private void OnChangedSelectHelper(
		object sender, PropertyChangedEventArgs<Helper> e)
	{
		// The flag follows the bindable's value after each change event, so once a null helper is
		// set through the view model, the next press leaves the scene.
		var helper = (sender as BindableObject<Helper>).Value;
		this.hasSelectedHelper = helper != null;
	}

	private void GotoPrevScene(bool isSpecialQuest)
	{
		if (isSpecialQuest)
			SceneManager.GotoSceneWithMenuSet(SceneName.SpecialQuestMap);
		else
			SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap);
	}



}
