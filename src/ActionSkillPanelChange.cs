/*
 * Skill that re-pops, at random, each panel around the character's current panel. The truncated
 * skill value is the second argument to GetAroundPanels.
 */
using UnityEngine;

/// <summary>
/// スキル：指定数のパネルをランダムに生成する
/// </summary>
public class ActionSkillPanelChange : CharacterActionBase
{
    public ActionSkillPanelChange(QuestCharacterUnit unit) : base(unit)
    {

    }

    public override void OnHit(string effectPath)
    {
        // A value of 2.7 passes 2.
        var aroundPanels = QuestPanelUtil.GetAroundPanels(unit.Panel, (int)unit.Data.ActionSkill.SkillData.Value);

        foreach (var panel in aroundPanels)
        {
            QuestPanelUtil.RepopWithRandom(panel, true);
        }
    }
}
