/*
 * Sets up the character list scene. OnAwake creates the view model and command and binds the view
 * and controller, and OnStart builds the rows and draws the first page before allowing fade-in.
 * Escape returns to the quest map.
 */
using UnityEngine;

using Peldaria;
using Jalvezo.Common;

public class CharacterListSceneController : BaseSceneController
{
	[SerializeField] private CharacterListView view;
	[SerializeField] private CharacterListController controller;
	[SerializeField] private ListPageController listPageCntl;

	private CharacterListCommand command;
	private CharacterListViewModel viewModel;

	/// <summary>
	/// The number of rows per page, used by both the command and the list controller.
	/// </summary>
	public static readonly int ListItemCount = 10;

	public static void SceneLoadEvent()
	{
		SceneManager.IsReadyLoad = true;
	}

	protected override void OnEscape ()
	{
		SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap);
		SoundBankManager.UnloadSceneMove ();
	}

	protected override void OnAwake()
	{
		IsShowHeader = false;

		viewModel = new CharacterListViewModel();
		command = new CharacterListCommand(viewModel);
		view.Init(command);
		controller.Init(viewModel);

		// BGMはホームと共通
		SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayHome);
	}
	
	protected override void OnStart()
	{
		controller.Setup(view.OnClickListItem);
		// Must follow the controller's Setup, since drawing a page fills rows that must already
		// exist.
		command.Setup(listPageCntl);

		SceneManager.IsReadyFadeIn = true;
	}
}
