/*
 * Base class for quest tutorials. Initialize stores the puzzle controller, creates the tutorial
 * mask from a Resources prefab (hidden, with its full-screen collider on) and registers a virtual
 * handler for each quest event with QuestEventHandler. Subclasses override the empty handlers to
 * drive their steps. They use the static helpers to decide whether a stage should show its
 * tutorial and to queue scripted damage through QuestTutorialDataManager.
 */
using UnityEngine;
using System.Linq;
using Jalvezo.Common;

public class QuestTutorialController
{
    protected static readonly string tutorialMaskPrefabPath = "Default/Prefabs/UI/Tutorial/TutorialMask";

    protected QuestPuzzleCtrl puzzleController;
    protected TutorialMaskController maskController;

    public virtual void Initialize(QuestPuzzleCtrl controller)
    {
        this.puzzleController = controller;

        // The mask starts inactive; subclasses or their step actions switch it on when a step is
        // shown.
        GameObject maskObject = GameObject.Instantiate(Resources.Load(tutorialMaskPrefabPath)) as GameObject;
        maskController = maskObject.GetComponent<TutorialMaskController>();
        maskController.SetEnabledEntireMaskCollider(true);
        maskController.gameObject.SetActive(false);
        
        QuestEventHandler.Instance.Set(QuestEventHandler.EventType.StartPlayerTurn, OnStartPlayerTurn);
        QuestEventHandler.Instance.Set(QuestEventHandler.EventType.Rotation, OnRotation);
        QuestEventHandler.Instance.Set(QuestEventHandler.EventType.MoveCharacter, OnMoveCharacter);
        QuestEventHandler.Instance.Set(QuestEventHandler.EventType.Chain, OnChain);
        // Note the pairing: AfterPlayerAttack goes to OnFinishPlayerTurn and AfterEnemyAttack goes
        // to OnFinishEnemyTurn.
        QuestEventHandler.Instance.Set(QuestEventHandler.EventType.BeforePlayerAttack, OnBeferPlayerAttack);
        QuestEventHandler.Instance.Set(QuestEventHandler.EventType.BeforeEnemyAttack, OnBeferEnemyAttack);
        QuestEventHandler.Instance.Set(QuestEventHandler.EventType.AfterPlayerAttack, OnFinishPlayerTurn);
        QuestEventHandler.Instance.Set(QuestEventHandler.EventType.AfterEnemyAttack, OnFinishEnemyTurn);
        QuestEventHandler.Instance.Set(QuestEventHandler.EventType.Clear, OnClear);
    }

    protected static bool IsShowTutorial(int currentAreadId, int currentStageId, Peldaria.DifficultyCode currentDifficultyCode, int targetAreadId, int targetStageId, Peldaria.DifficultyCode targetDifficultyCode)
    {
        // True only on the exact area, stage and difficulty the tutorial belongs to, and only
        // while that stage is not yet cleared.
        if (currentAreadId == targetAreadId && currentStageId == targetStageId && currentDifficultyCode == targetDifficultyCode)
        {
            return !IsClear(currentAreadId, currentStageId, currentDifficultyCode);
        }
        return false;
    }

    protected static bool IsClear(int areaId, int stageId, Peldaria.DifficultyCode difficultyCode)
    {
        // LINQ Max throws on an empty sequence, so at least one area and one stage must be
        // unlocked for the difficulty.
        int lastMaxAreaId = User.Instance.QuestStatusService.GetUnlockAreas(difficultyCode).Max();
        int retStageId = User.Instance.QuestStatusService.GetUnlockQuestStages(areaId, difficultyCode).Max();
        // A stage counts as cleared when a later stage in its area is unlocked: with stages 1 to 3
        // unlocked, stages 1 and 2 are cleared and 3 is not.
        return (areaId <= lastMaxAreaId) && (stageId < retStageId);
    }

    #region Event

    protected virtual void OnStartPlayerTurn()
    {

    }

    protected virtual void OnFinishPlayerTurn()
    {
    }

    protected virtual void OnFinishEnemyTurn()
    {
    }

    protected virtual void OnRotation()
    {

    }

    protected virtual void OnMoveCharacter()
    {

    }

    protected virtual void OnChain()
    {

    }

    protected virtual void OnBeferPlayerAttack()
    {

    }

    protected virtual void OnBeferEnemyAttack()
    {

    }

    protected virtual void OnClear()
    {

    }

    #endregion

    protected void EnqueueDamageToEnemy(int totalDamage, int count)
    {
        // Splits a total into count hits, each one more than the integer share, so the hits always
        // add up to more than the total: 100 over 3 gives three hits of 34 (102). A count of 0
        // throws DivideByZeroException.
        int damage = (totalDamage / count) + 1;
        for (int i = 0; i < count; i++) {
            QuestTutorialDataManager.Instance.EnqueueDamageToEnemy(damage);
        }
    }

    protected void EnqueueDamageToCharacter(int damage)
    {
        QuestTutorialDataManager.Instance.EnqueueDamageToCharacter(damage);
    }
}
