/*
 * Holds a skill's type, its scaled Value, its Turn and its kept options, all built from a master
 * row. The first two options are exposed through accessors that fall back to 0 or none. Subclasses
 * override SetDescription to build the localized text. GetString, GetStringPersent and
 * GetBuffValueString format the numbers that the text uses.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldaria;

public class ActionSkillBaseData
{
  protected List<ActionOptionData> optionData = new List<ActionOptionData>();
  public ActionSkillBaseData(ActionSkillMaster master)
  {
    // A null master leaves every property at its default. This lets subclasses call base(null) and
    // fill the fields themselves.
    if (master == null)
      return;

    Type = master.skill_type;
    // The base path scales param1 down by 100, so 150 becomes 1.5.
    Value = master.skill_type_param1 / 100.0f;
    Turn = master.skill_type_param2;
    AddOption(master.Options);
    // SetDescription is virtual, so the subclass override runs inside this constructor, after
    // Type, Value, Turn and the options are set.
    SetDescription(master.description);
  }

  public ActionSkillType Type { get; protected set; }
  public float Value { get; protected set; }
  public int Turn { get; protected set; }
  public List<ActionOptionData> OptionData
  {
    get { return optionData; }
  }

  public int OptionCount
  {
    get { return optionData.Count; }
  }

  /// <summary>
  /// The option accessors read index 0 or 1 of the kept list. When that entry is absent they return
  /// 0, or none for the type.
  /// </summary>
  public float OptionValue1
  {
    get
    {
      if (optionData.Count > 0)
        return optionData[0].Value;
      return 0;
    }
  }

  public int OptionTurn1
  {
    get
    {
      if (optionData.Count > 0)
        return optionData[0].Turn;
      return 0;
    }
  }

  public ActionOption OptionType1
  {
    get
    {
      if (optionData.Count > 0)
        return optionData[0].Type;
      return ActionOption.none;
    }
  }

  public float OptionValue2
  {
    get
    {
      if (optionData.Count > 1)
        return optionData[1].Value;
      return 0;
    }
  }

  public int OptionTurn2
  {
    get
    {
      if (optionData.Count > 1)
        return optionData[1].Turn;
      return 0;
    }
  }

  public ActionOption OptionType2
  {
    get
    {
      if (optionData.Count > 1)
        return optionData[1].Type;
      return ActionOption.none;
    }
  }

  public string Description { get; protected set; }
  protected void AddOption(List<ActionSkillOption> options)
  {
    // Options of type none are skipped. If the first slot is none and the second is set, the
    // second becomes option 1.
    foreach (var option in options)
    {
      if (option.option != ActionOption.none)
        optionData.Add(new ActionOptionData(option));
    }
  }

  protected virtual void SetDescription(string key)
  {
  }

  protected string GetString(float value)
  {
    // Formats with one decimal and then strips ".0". For example, 2.0 gives "2" and 1.5 stays
    // "1.5".
    var str = value.ToString("F1");
    str = str.Replace(".0", string.Empty);
    return str;
  }

  protected string GetStringPersent(float value)
  {
    // The cast truncates the result. For example, 0.25 gives "25".
    return ((int)(value * 100)).ToString();
  }

  protected string GetBuffValueString(float value, ActionOption type)
  {
    // Attack-up is shown as a multiplier, so 0.5 gives "1.5". Every other type is shown as a whole
    // percentage.
    return type == ActionOption.effect_attack_up ? GetString(1 + value) : GetStringPersent(value);
  }
}
