using UnityEngine;
using Peldaria;

/// <summary>
/// Debuff skill data that shares the buff base class's description logic.
/// </summary>
public class ActionSkillDebuffData : ActionSkillBuffBaseData
{
  public ActionSkillDebuffData(ActionSkillMaster master) : base(master) { }
}
