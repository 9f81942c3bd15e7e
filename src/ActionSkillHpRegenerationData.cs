using UnityEngine;
using Peldaria;

/// <summary>
/// HP regeneration skill data that uses the shared description for other skill types.
/// </summary>
public class ActionSkillHpRegenerationData : ActionSkillOtherData
{
  public ActionSkillHpRegenerationData(ActionSkillMaster master) : base(master) { }
}
