/*
 * Skill that turns the panels around the character's current panel into heal panels. The truncated
 * skill value is the GetAroundPanels argument.
 */
using UnityEngine;

/// <summary>
/// スキル：周囲のパネルを回復パネルに変化
/// </summary>
public class ActionSkillPanelChangeHeal : CharacterActionBase
{
    public ActionSkillPanelChangeHeal(QuestCharacterUnit unit) : base(unit)
    {
    }

    public override void OnHit(string effectPath)
    {
        var aroundPanels = QuestPanelUtil.GetAroundPanels(unit.Panel, (int)unit.Data.ActionSkill.SkillData.Value);

        foreach (var panel in aroundPanels)
        {
            // Panels that are already a kind of almighty are left unchanged.
            if (!panel.IsKindOfAlmighty)
            {
                QuestPanelUtil.RepopToHealPanel(panel);
            }
        }
    }
}
