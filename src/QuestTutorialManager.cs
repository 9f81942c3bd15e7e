/*
 * Tracks which quest tutorial, if any, is running and creates the controller that drives it.
 * InvokeFirstTutorial starts the First tutorial unconditionally and hides the auto button.
 * InvokeTutorialByGeo picks TwoColors or ThreeColors from the area, stage and difficulty. Only
 * when a controller is set does it turn on tutorial mode, initialize that controller and disable
 * the auto button. The state lives in one lazily created instance until Release clears it.
 */
using Peldaria;

public class QuestTutorialManager
{
	public enum TutorialType
	{
		None,
		First,
		TwoColors,
		ThreeColors
	}

	private static QuestTutorialManager instance;

	private TutorialType currentTutorialType;

	private QuestTutorialController currentTutorialController;

	public static QuestTutorialManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QuestTutorialManager();
			}
			return instance;
		}
	}

	public TutorialType CurrentTutorialType
	{
		get
		{
			return currentTutorialType;
		}
	}

	public bool IsFirstTutorial
	{
		get
		{
			// Requires IsTutorial as well, so a First type value on its own does not count.
			return IsTutorial && currentTutorialType == TutorialType.First;
		}
	}

	public bool IsTutorial { get; private set; }

	public static void Release()
	{
		instance = null;
	}

	public void InvokeFirstTutorial(QuestPuzzleCtrl controller)
	{
		IsTutorial = true;
		currentTutorialType = TutorialType.First;
		currentTutorialController = new QuestFirstTutorialController();
		currentTutorialController.Initialize(controller);
		controller.UICtrl.HideAutoButton();
	}

	public void InvokeTutorialByGeo(QuestPuzzleCtrl controller, int areaId, int stageId, DifficultyCode difficultyCode)
	{
		// In the None case neither the type nor the controller is changed here.
		switch (SubTutorialTypeByGeo(areaId, stageId, difficultyCode))
		{
		case TutorialType.TwoColors:
			currentTutorialController = new QuestTwoColorsTutorialController();
			currentTutorialType = TutorialType.TwoColors;
			break;
		case TutorialType.ThreeColors:
			currentTutorialController = new QuestThreeColorsTutorialController();
			currentTutorialType = TutorialType.ThreeColors;
			break;
		default:
			break;
		}
		if (currentTutorialController != null)
		{
			IsTutorial = true;
			currentTutorialController.Initialize(controller);
			controller.UICtrl.DisableAutoButton();
		}
	}

	/// <summary>
	/// TwoColors is tested first, so when both tutorials match the same area, stage and difficulty,
	/// TwoColors is chosen.
	/// </summary>
	private TutorialType SubTutorialTypeByGeo(int areaId, int stageId, DifficultyCode difficultyCode)
	{
		if (QuestTwoColorsTutorialController.IsShowTutorial(areaId, stageId, difficultyCode))
		{
			return TutorialType.TwoColors;
		}
		if (QuestThreeColorsTutorialController.IsShowTutorial(areaId, stageId, difficultyCode))
		{
			return TutorialType.ThreeColors;
		}
		return TutorialType.None;
	}
}
