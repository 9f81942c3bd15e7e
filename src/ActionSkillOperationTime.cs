/*
 * Skill that overwrites the quest timer status on hit with the skill's value and turn count, with
 * no targets involved.
 */
using UnityEngine;

/// <summary>
/// スキル：操作時間操作
/// </summary>
public class ActionSkillOperationTime : CharacterActionBase
{
    public ActionSkillOperationTime(QuestCharacterUnit unit) : base(unit)
    {

    }

    public override void OnHit(string effectPath)
    {
        // Both fields are replaced, not added to, so any earlier timer status is overwritten.
        QuestTimeManager.Instance.TimerStatus.value = unit.Data.ActionSkill.SkillData.Value;
        QuestTimeManager.Instance.TimerStatus.turn = unit.Data.ActionSkill.SkillData.Turn;
    }
}
