/*
 * Attack skill data that uses the base percentage scaling and attack-style descriptions unchanged.
 */
using UnityEngine;
using Peldaria;

public class ActionSkillAttackData : ActionSkillAttackBaseData
{
  public ActionSkillAttackData(ActionSkillMaster master) : base(master) { }
}
