/*
 * Tutorial bound to area 1, stage 1 on normal difficulty. Initialize builds a state machine with
 * an idle Init state and a QuestStart state whose action comes from
 * QuestTwoColorsTutorialStateActions. On a player turn during wave 1, while the machine is still
 * in Init, it moves to QuestStart.
 */
using UnityEngine;

public class QuestTwoColorsTutorialController : QuestTutorialController
{
    public static readonly int AreaId = 1;
    public static readonly int StageId = 1;
    public static Peldaria.DifficultyCode DifficultyCode = Peldaria.DifficultyCode.normal;

    StateMachine<TutorialState> stateMachine;

    enum TutorialState
    {
        Init,
        QuestStart,
    }

    public static bool IsShowTutorial(int areadId, int stageId, Peldaria.DifficultyCode difficultyCode)
    {
        return IsShowTutorial(areadId, stageId, difficultyCode, AreaId, StageId, DifficultyCode);
    }

    public override void Initialize(QuestPuzzleCtrl controller)
    {
        // Must run first, because the base call creates the maskController that is passed to the
        // actions.
        base.Initialize(controller);
        var actions = new QuestTwoColorsTutorialStateActions(controller, maskController);

        stateMachine = new StateMachine<TutorialState>();
        stateMachine.AddState(TutorialState.Init);
        stateMachine.AddState(TutorialState.QuestStart, actions.QuestStart);
    }

    protected override void OnStartPlayerTurn()
    {
        TutorialState currentState = stateMachine.CurrentState;
        switch (currentState) {
            case TutorialState.Init:
                // Only wave 1 starts the tutorial; once the state is QuestStart, later turns fall
                // through the switch.
                if (puzzleController.Wave == 1) {
                    stateMachine.SetState(TutorialState.QuestStart);
                }
                break;
        }
    }
}
