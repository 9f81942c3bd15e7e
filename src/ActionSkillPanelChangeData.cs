/*
 * Skill data that skips base scaling, so Value is the raw param1, and then builds the description
 * for other skill types.
 */
using UnityEngine;
using Peldaria;

public class ActionSkillPanelChangeData : ActionSkillOtherData
{
  public ActionSkillPanelChangeData(ActionSkillMaster master) : base(null)
  {
    Type = master.skill_type;
    Value = master.skill_type_param1;
    Turn = master.skill_type_param2;
    AddOption(master.Options);
    SetDescription(master.description);
  }
}
