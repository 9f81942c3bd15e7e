/*
 * Runs the opening step of the two-colors tutorial. It pauses the puzzle, stacks two mask steps
 * and then runs them. The callback removes the mask and re-enables the auto button.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class QuestTwoColorsTutorialStateActions : QuestTutorialStateActions
{
	public QuestTwoColorsTutorialStateActions(QuestPuzzleCtrl puzzleController, TutorialMaskController maskController)
		: base(puzzleController, maskController)
	{
	}

	public void QuestStart()
	{
		puzzleController.Pause = true;
		Vector3 autoButtonPosition = puzzleController.UICtrl.AutoButtonPosition;
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask, Localizer.Translate(DictionaryKeys.Tutorial.TwoColorsDescription), TutorialUIPosition.HalfBottom, false, null));
		// The hole is a 120 by 65 rectangle placed at the auto button's position, so that button
		// shows through the mask.
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.TwoColorsAutoButton), TutorialUIPosition.HalfBottom, new Rect(autoButtonPosition.x, autoButtonPosition.y, 120f, 65f), false, null));
		questMaskController.Exec(delegate
		{
			DismissMask();
			// Re-enables the auto button that InvokeTutorialByGeo disabled when the tutorial
			// started.
			puzzleController.UICtrl.EnableAutoButton();
		});
	}
}
