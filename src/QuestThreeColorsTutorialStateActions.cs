/*
 * Shows the three-colours quest's opening tutorial pages over one panel, then closes the mask and
 * enables the auto button.
 */
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class QuestThreeColorsTutorialStateActions : QuestTutorialStateActions
{

	public QuestThreeColorsTutorialStateActions(QuestPuzzleCtrl puzzleController, TutorialMaskController maskController) : base(puzzleController,maskController)
	{
	}
	
	
	public void QuestStart()
	{
		puzzleController.Pause = true;
		
		var panel = default(QuestPanel);
		// Scans every panel for IndexValue 14 without breaking, so the last match is used. The
		// step assumes one exists, since panel stays null otherwise and is read next.
		foreach (var it in puzzleController.PanelCtrl.Panels)
		{
			if (it.IndexValue == 14)
			{
				panel = it;
			}
		}

		
		var pos = Unity.GetNGUIPosition(panel.gameObject, puzzleController.UnitCamera);
		
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.Mask, Localizer.Translate(DictionaryKeys.Tutorial.ThreeColorsDescription), TutorialUIPosition.HalfTop));
		questMaskController.Stack(QuestTutorialMaskData.Create(maskController, QuestTutorialMaskType.MaskWithHole, Localizer.Translate(DictionaryKeys.Tutorial.ThreeColorsChain), TutorialUIPosition.HalfTop, new Rect(pos.x,pos.y,120,120)));
		
		
		// The mask is dismissed and the auto button enabled only in this callback, after both
		// pages.
		questMaskController.Exec(() =>
		{
			DismissMask();
			puzzleController.UICtrl.EnableAutoButton();

		});
		
	}
}
