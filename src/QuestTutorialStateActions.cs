/*
 * Base for tutorial step actions. It holds the puzzle controller and the shared mask and creates
 * its own mask-sequence runner. DismissMask ends a step by unpausing the puzzle, hiding the mask
 * object and clearing the shared visibility flag.
 */
using UnityEngine;

public class QuestTutorialStateActions
{
    protected QuestPuzzleCtrl puzzleController;
    protected TutorialMaskController maskController;
    protected QuestTutorialMaskController questMaskController;

    public QuestTutorialStateActions(QuestPuzzleCtrl puzzleController, TutorialMaskController maskController)
    {
        this.puzzleController = puzzleController;
        this.maskController = maskController;
        questMaskController = new QuestTutorialMaskController();
    }

    protected void DismissMask()
    {
        puzzleController.Pause = false;
        maskController.gameObject.SetActive(false);
        questMaskController.Release();
    }
}
