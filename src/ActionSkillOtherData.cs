/*
 * Defines three description builders that skill data classes inherit by category: attack,
 * buff/debuff, and other. Each override runs during construction of the skill. When there are no
 * kept options, it passes only the key (or the key plus Value) to Localizer.Translate. Otherwise
 * it picks the translation arguments by the first kept option's type.
 */
using UnityEngine;
using Peldaria;

public class ActionSkillAttackBaseData : ActionSkillBaseData
{
  public ActionSkillAttackBaseData(ActionSkillMaster master) : base(master) { }
  protected override void SetDescription(string key)
  {
    if (OptionCount == 0)
    {
      Description = Localizer.Translate(key);
      return;
    }

    switch (OptionType1)
    {
      case ActionOption.drain:
      case ActionOption.heal_hp:
      case ActionOption.operationable_time:
        // The option's value is shown as a percentage. For example, a drain param1 of 30 gives
        // OptionValue1 0.3, which becomes "30".
        Description = Localizer.Translate(key, GetStringPersent(OptionValue1));
        break;

      case ActionOption.knockback_damage:
        // Combines the option percentage with the skill's own Value. That Value has been divided
        // by 100 on the base path, or kept raw for fixed attacks.
        Description = Localizer.Translate(key, GetStringPersent(OptionValue1), GetString(Value));
        break;

      case ActionOption.effect_attack_up:
      case ActionOption.effect_attack_down:
      case ActionOption.effect_defence_up:
      case ActionOption.effect_defence_down:
        Description = Localizer.Translate(key, OptionTurn1.ToString());
        break;

      case ActionOption.stun:
      case ActionOption.protect_status_effection:
      case ActionOption.protect_parameter_effection:
        // Passes the skill's own Value rather than the option's value. The option's Value is 0 for
        // stun.
        Description = Localizer.Translate(key, GetString(Value), OptionTurn1.ToString());
        break;

      default:
        Description = Localizer.Translate(key);
        break;
    }
  }
}

public class ActionSkillBuffBaseData : ActionSkillBaseData
{
  public ActionSkillBuffBaseData(ActionSkillMaster master) : base(master) { }
  /// <summary>
  /// Every argument here comes from the options. The skill's Value and Turn are not passed.
  /// </summary>
  protected override void SetDescription(string key)
  {
    if (OptionCount == 0)
    {
      Description = Localizer.Translate(key);
      return;
    }

    switch (OptionType1)
    {
      case ActionOption.heal_hp:
      case ActionOption.operationable_time:
      case ActionOption.attack:
        // None of these types is effect_attack_up, so GetBuffValueString renders a percentage.
        // With no second option, OptionValue2 is 0 and gives "0".
        Description = Localizer.Translate(key, OptionTurn1.ToString(), GetBuffValueString(OptionValue1, OptionType1), GetString(OptionValue2));
        break;

      case ActionOption.knockback_damage:
        // Takes the percentage from the second option. That is 0 when only one option was kept.
        Description = Localizer.Translate(key, GetStringPersent(OptionValue2), OptionTurn1.ToString(), GetBuffValueString(OptionValue1, OptionType1));
        break;

      case ActionOption.stun:
      case ActionOption.protect_status_effection:
      case ActionOption.protect_parameter_effection:
        // OptionTurn2 falls back to 0 when there is no second option.
        Description = Localizer.Translate(key, OptionTurn1.ToString(), GetBuffValueString(OptionValue1, OptionType1), OptionTurn2.ToString());
        break;

      default:
        Description = Localizer.Translate(key, OptionTurn1.ToString());
        break;
    }
  }
}



public class ActionSkillOtherData : ActionSkillBaseData
{
  public ActionSkillOtherData(ActionSkillMaster master) : base(master) { }
  protected override void SetDescription(string key)
  {
    if (OptionCount == 0)
    {
      // The skill's Value is always passed. For example, a heal param1 of 150 gives Value 1.5,
      // which becomes "1.5".
      Description = Localizer.Translate(key, GetString(Value));
      return;
    }

    switch (OptionType1)
    {
      case ActionOption.attack:
      case ActionOption.heal_hp:
      case ActionOption.operationable_time:
        // The option value is shown as a decimal here, not as a percentage. For example, param1 50
        // gives "0.5".
        Description = Localizer.Translate(key, GetString(Value), GetString(OptionValue1));
        break;

      case ActionOption.effect_attack_up:
      case ActionOption.effect_attack_down:
      case ActionOption.effect_defence_up:
      case ActionOption.effect_defence_down:
        Description = Localizer.Translate(key, GetString(Value), OptionTurn1.ToString());
        break;

      case ActionOption.stun:
      case ActionOption.protect_status_effection:
      case ActionOption.protect_parameter_effection:
        Description = Localizer.Translate(key, GetString(Value), OptionTurn1.ToString());
        break;

      default:
        Description = Localizer.Translate(key, GetString(Value));
        break;
    }
  }
}
