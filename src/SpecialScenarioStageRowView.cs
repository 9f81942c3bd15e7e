/*
 * Scenario-only special stage row: Spawn loads the row from its prefab, Initialize passes the
 * stage and slide delay to the base row and keeps the stage and command, and a touch-up asks the
 * command to start that stage. Greyed out, the row disables its button.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Utils;
using Jalvezo.Common;

/// <summary>
/// Stage row for a scenario-only special stage: a tap plays the stage's scenario.
/// </summary>
public class SpecialScenarioStageRowView : SpecialQuestStageRowViewBase
{
    private const string PrefabPath = "Default/Prefabs/UI/SpecialQuestMap/SpecialScenarioStageRowView";

    [SerializeField]
    private ButtonAction stageBtn;

    private SpecialQuestStage stage;

    private SpecialQuestMapCommand command;

    public static SpecialScenarioStageRowView Spawn()
    {
        return Unity.LoadPrefab(PrefabPath).GetComponent<SpecialScenarioStageRowView>();
    }

    public void Initialize(SpecialQuestStage stage, SpecialQuestMapCommand command, float slideDelaySec)
    {
        Initialize(stage, slideDelaySec);
        this.stage = stage;
        this.command = command;
    }

    public void OnTouchup()
    {
        // Initialize must have run first, because command and stage are set only there.
        command.StartScenarioOnlyStage(this.stage);
    }

    protected override void SwitchGrayoutColor()
    {
        stageBtn.Enabled = false;
    }
}
