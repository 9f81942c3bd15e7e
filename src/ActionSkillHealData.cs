using UnityEngine;
using Peldaria;

/// <summary>
/// Heal skill data that uses the shared description for other skill types.
/// </summary>
public class ActionSkillHealData : ActionSkillOtherData
{
  public ActionSkillHealData(ActionSkillMaster master) : base(master) { }
}
