/*
 * Skill that asks panelCtrl for a number of random panels and turns each into an AlmightyAround
 * panel. The truncated skill value sets the count, with None given as the state argument.
 */
using UnityEngine;

/// <summary>
/// スキル：指定数のパネルをランダムにオールマイティ＋のパネルに変化
/// </summary>
public class ActionSkillPanelChangeAlmighty : CharacterActionBase
{
    private QuestPanelCtrl panelCtrl;
    public ActionSkillPanelChangeAlmighty(QuestCharacterUnit unit, QuestPanelCtrl panelCtrl) : base(unit)
    {
        this.panelCtrl = panelCtrl;
    }

    public override void OnHit(string effectPath)
    {
        var aroundPanels = panelCtrl.GetRandomPanels((int)unit.Data.ActionSkill.SkillData.Value, true, true, QuestPanelStateType.None);

        foreach (var panel in aroundPanels)
        {
            // The state is cleared before re-popping so no earlier panel state stays on the new
            // almighty panel.
            panel.PanelStateType = QuestPanelStateType.None;
            QuestPanelUtil.RepopToPanelColorType(panel, QuestPanelColorType.AlmightyAround);
        }
    }
}
