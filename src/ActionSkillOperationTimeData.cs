using UnityEngine;
using Peldaria;

/// <summary>
/// Operation-time skill data that uses the shared description for other skill types.
/// </summary>
public class ActionSkillOperationTimeData : ActionSkillOtherData
{
  public ActionSkillOperationTimeData(ActionSkillMaster master) : base(master) { }
}
