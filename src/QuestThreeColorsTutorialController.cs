/*
 * Runs a tutorial for one quest, area 2 stage 1 on normal difficulty, that IsShowTutorial matches
 * stages against; Initialize queues the three-color panel set and registers the Init and
 * QuestStart states, and each player turn start moves Init to QuestStart on wave 1.
 */
using UnityEngine;

// クエストチュートリアル制御
public class QuestThreeColorsTutorialController : QuestTutorialController
{
    // チュートリアル状態定義
    private enum TutorialState : int
    {
        Init,          // 初期状態
        QuestStart,    // クエスト開始
    }

    private StateMachine<TutorialState> stateMachine;

    // チュートリアル対象のクエスト
    public static readonly int AreaId = 2;
    public static readonly int StageId = 1;
    /// <summary>
    /// Unlike the two ids, this is not readonly, so other code can reassign it.
    /// </summary>
    public static Peldaria.DifficultyCode DifficultyCode = Peldaria.DifficultyCode.normal;

    // チュートリアル表示判定
    public static new bool IsShowTutorial(int areadId, int stageId, Peldaria.DifficultyCode difficultyCode)
    {
        // Uses this class's three fields as the target values for the base overload.
        return IsShowTutorial(areadId, stageId, difficultyCode, AreaId, StageId, DifficultyCode);
    }

    // 初期化
    public override void Initialize(QuestPuzzleCtrl controller)
    {
        base.Initialize(controller);

        var actions = new QuestThreeColorsTutorialStateActions(controller, maskController);

        // ステートマシン初期化
        stateMachine = new StateMachine<TutorialState>();

        // パネルの色を設定する
        QuestTutorialDataManager.Instance.SetPanelColorQueue(QuestTutorialPanelColors.ThreeColors.GetPanelColors());

        // ステート登録
        stateMachine.AddState(TutorialState.Init);
        stateMachine.AddState(TutorialState.QuestStart, actions.QuestStart);
    }

    // プレイヤーターン開始処理
    protected override void OnStartPlayerTurn()
    {
        var nowTutorialState = stateMachine.CurrentState;

        // Only Init is handled, so once in QuestStart, later turn starts change nothing.
        switch (nowTutorialState)
        {
        case TutorialState.Init:
            // When Init is still current at another wave, such as wave 2, the state stays Init.
            if (puzzleController.Wave == 1)
            {
                stateMachine.SetState(TutorialState.QuestStart);
            }

            break;
        }
    }
}
