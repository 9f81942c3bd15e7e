/*
 * Buff skill data that takes its description entirely from the buff base class.
 */
using UnityEngine;
using Peldaria;

public class ActionSkillBuffData : ActionSkillBuffBaseData
{
  public ActionSkillBuffData(ActionSkillMaster master) : base(master) { }
}
