/*
 * Turns one raw option (an action type, a target and two integer parameters) into a scaled Value
 * and a Turn count. The three constructors take raw values, a skill option or an enemy attack
 * effect. Each one routes through SetValue before it stores the target.
 */
using UnityEngine;

public class ActionOptionData 
{
  public ActionOptionData(Peldaria.ActionOption type, Peldaria.Targetting target, int value1, int value2)
  {
    SetValue(type, value1, value2);
    Target = target;
  }


  public ActionOptionData(Peldaria.ActionSkillOption option)
  {
    SetValue(option.option, option.param1, option.param2);
    Target = option.target;
  }


  public ActionOptionData(Peldaria.EnemyAttackEffect effect, Peldaria.Targetting target)
  {
    SetValue(effect.type, effect.value1, effect.value2);
    Target = target;
  }

  public float Value { get; private set; }

  public int Turn { get; private set; }

  public Peldaria.ActionOption Type { get; private set; }

  public Peldaria.Targetting Target { get; private set; }


  /// <summary>
  /// Sets Type first, then fills Value and Turn by category. For a type with no case here, both
  /// keep their default of 0.
  /// </summary>
  void SetValue(Peldaria.ActionOption type, int value1, int value2)
  {
    Type = type;

    switch (type)
    {
      // HP% ダメージ系
      case Peldaria.ActionOption.knockback_damage:
      case Peldaria.ActionOption.drain:
      case Peldaria.ActionOption.percent_damage_base_now:
      case Peldaria.ActionOption.percent_damage_base_total:
      case Peldaria.ActionOption.attack:
      case Peldaria.ActionOption.heal_hp:
        // param1 is a percentage. For example, 30 gives Value 0.3, and Turn is 0.
        Value = value1 / 100.0f;
        Turn = 0;
        break;

      // パネルダメージ
      case Peldaria.ActionOption.panel_effect_burn:
        // The burn amount is kept as the raw param1, with no scaling.
        Value = value1;
        Turn = 0;
        break;

      // These two labels have no body of their own and fall through to the shared block below.
      // Value becomes param1/100 and Turn becomes param2.
      case Peldaria.ActionOption.protect_status_effection:
      case Peldaria.ActionOption.protect_parameter_effection:

      // 攻撃UP、防御UP
      case Peldaria.ActionOption.effect_attack_up:
      case Peldaria.ActionOption.effect_defence_up:

      case Peldaria.ActionOption.operationable_time:
        Value = value1 / 100.0f;
        Turn = value2;
        break;

      // 攻撃DOWN、防御DOWN
      case Peldaria.ActionOption.effect_attack_down:
      case Peldaria.ActionOption.effect_defence_down:
      case Peldaria.ActionOption.effect_my_attack_down:
      case Peldaria.ActionOption.effect_my_defence_down:
        // Dividing by -100 makes the value negative. For example, param1 30 gives -0.3, with the
        // duration taken from param2.
        Value = value1 / -100.0f;
        Turn = value2;
        break;

      // 麻痺
      case Peldaria.ActionOption.stun:
      // 毒
      case Peldaria.ActionOption.poison:
      case Peldaria.ActionOption.heal_status_effection:
      // 行動制限
      case Peldaria.ActionOption.seal:
        // Value keeps its default of 0, so only the duration from param2 is stored.
        Turn = value2;
        break;

    }
  }
}
