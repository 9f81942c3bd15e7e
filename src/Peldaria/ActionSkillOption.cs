/*
 * Plain holder for one option column group: option type, target and three integer parameters. The
 * empty constructor leaves all of them at their defaults.
 */
using UnityEngine;

namespace Peldaria
{
    public class ActionSkillOption 
  {
    public ActionOption option;
    public Targetting target;
    public int param1;
    public int param2;
    public int param3;
    public ActionSkillOption()
    { 
    }

    public ActionSkillOption(ActionOption option, Targetting target, int param1, int param2, int param3)
    {
      this.option = option;
      this.target = target;
      this.param1 = param1;
      this.param2 = param2;
      this.param3 = param3;
    }
  }
}
