/*
 * Attack skill data that skips base initialization, so Value keeps the raw param1 without dividing
 * by 100. For example, 500 stays 500.
 */
using UnityEngine;
using Peldaria;

public class ActionSkillAttackFixedData : ActionSkillAttackBaseData
{
  public ActionSkillAttackFixedData(ActionSkillMaster master) : base(null)
  {
    Type = master.skill_type;
    Value = master.skill_type_param1;
    Turn = master.skill_type_param2;
    AddOption(master.Options);
    SetDescription(master.description);
  }
}
