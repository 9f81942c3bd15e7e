/*
 * Represents one row of the action_skill_m table, read from SQLite by LoadAll. The constructor
 * packs the two option column groups into Options. SkillData lazily picks an ActionSkillBaseData
 * subclass by skill_type, and that subclass reads Options and builds the localized description.
 * Name and Description translate the raw keys on every call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Peldaria {
public class ActionSkillMaster
{
  /// <summary>
  /// Holds the same column list as the filtered query in LoadAll.
  /// </summary>
  private const string SELECT_STMT = "SELECT id, name, description, skill_target, skill_type, skill_type_param1, skill_type_param2, skill_type_param3, skill_option, skill_option_target, skill_option_param1, skill_option_param2, skill_option_param3, skill_option2, skill_option2_target, skill_option2_param1, skill_option2_param2, skill_option2_param3, trigger_count FROM action_skill_m";

  /// <summary>
  /// Cache for SkillData, which stays null until the first access.
  /// </summary>
  private ActionSkillBaseData skillData;

  public int id;

  public string name;

  public string description;

  public Targetting skill_target;

  public ActionSkillType skill_type;

  public int skill_type_param1;

  public int skill_type_param2;

  public int skill_type_param3;

  public ActionOption skill_option;

  public Targetting skill_option_target;

  public int skill_option_param1;

  public int skill_option_param2;

  public int skill_option_param3;

  public ActionOption skill_option2;

  public Targetting skill_option2_target;

  public int skill_option2_param1;

  public int skill_option2_param2;

  public int skill_option2_param3;

  public int trigger_count;


  public ActionSkillMaster(int id, string name, string description, Targetting skill_target, ActionSkillType skill_type, int skill_type_param1, int skill_type_param2, int skill_type_param3, ActionOption skill_option, Targetting skill_option_target, int skill_option_param1, int skill_option_param2, int skill_option_param3, ActionOption skill_option2, Targetting skill_option2_target, int skill_option2_param1, int skill_option2_param2, int skill_option2_param3, int trigger_count)
  {
    this.id = id;
    this.name = name;
    this.description = description;
    this.skill_target = skill_target;
    this.skill_type = skill_type;
    this.skill_type_param1 = skill_type_param1;
    this.skill_type_param2 = skill_type_param2;
    this.skill_type_param3 = skill_type_param3;
    this.skill_option = skill_option;
    this.skill_option_target = skill_option_target;
    this.skill_option_param1 = skill_option_param1;
    this.skill_option_param2 = skill_option_param2;
    this.skill_option_param3 = skill_option_param3;
    this.skill_option2 = skill_option2;
    this.skill_option2_target = skill_option2_target;
    this.skill_option2_param1 = skill_option2_param1;
    this.skill_option2_param2 = skill_option2_param2;
    this.skill_option2_param3 = skill_option2_param3;
    this.trigger_count = trigger_count;
    // Options must exist before any skill data is created, because those constructors read
    // master.Options.
    Initialize();
  }


  /// <summary>
  /// Built on first access and reused after that. When skill_type has no case in CreateSkillData,
  /// the result is null and creation is tried again on each access.
  /// </summary>
  public ActionSkillBaseData SkillData
  {
    get
    {
      if (skillData == null)
        skillData = CreateSkillData();
      return skillData;
    }
  }

  /// <summary>
  /// Reads through SkillData, so it needs a skill_type that CreateSkillData handles.
  /// </summary>
  public string SkillDescription
  {
    get { return SkillData.Description; }
  }


  public List<ActionSkillOption> Options { get; private set; }


  /// <summary>
  /// Maps each skill type to the class that decides Value scaling and description format. For
  /// example, attack_fixed keeps the raw param1, while attack divides it by 100.
  /// </summary>
  protected ActionSkillBaseData CreateSkillData()
  {
    switch (skill_type)
    {
      case ActionSkillType.attack:
      case ActionSkillType.attack_throgh_protections:
      case ActionSkillType.percent_damage:
        return new ActionSkillAttackData(this);

      case ActionSkillType.attack_fixed:
        return new ActionSkillAttackFixedData(this);

      case ActionSkillType.effect_buf:
        return new ActionSkillBuffData(this);

      case ActionSkillType.effect_debuf:
        return new ActionSkillDebuffData(this);

      case ActionSkillType.heal_hp:
        return new ActionSkillHealData(this);

      case ActionSkillType.operationable_time:
        return new ActionSkillOperationTimeData(this);

      case ActionSkillType.panelchange:
      case ActionSkillType.panelchange_heart:
      case ActionSkillType.panelchange_almighty:
        return new ActionSkillPanelChangeData(this);

      case ActionSkillType.hp_regeneration:
        return new ActionSkillHpRegenerationData(this);

      default:
        return null;
    }
  }


  void Initialize()
  {
    // Always holds two entries, one per option column group, even when an option is none.
    // AddOption drops the none entries later.
    Options = new List<ActionSkillOption>()
    {
      new ActionSkillOption(skill_option, skill_option_target, skill_option_param1, skill_option_param2, skill_option_param3),
      new ActionSkillOption(skill_option2, skill_option2_target, skill_option2_param1, skill_option2_param2, skill_option2_param3),
    };
  }


  /// <summary>
  /// This is an iterator, so the query runs when the result is first enumerated and again on each
  /// new enumeration. A non-empty whereClause is appended after WHERE, and the default empty string
  /// selects every row.
  /// </summary>
  public static IEnumerable<ActionSkillMaster> LoadAll(SqliteDatabase db, string whereClause = "")
  {
    DataTable data = null;

    if (whereClause != string.Empty)
    {
      data = db.ExecuteQuery("SELECT id, name, description, skill_target, skill_type, skill_type_param1, skill_type_param2, skill_type_param3, skill_option, skill_option_target, skill_option_param1, skill_option_param2, skill_option_param3, skill_option2, skill_option2_target, skill_option2_param1, skill_option2_param2, skill_option2_param3, trigger_count FROM action_skill_m WHERE " + whereClause);
    }
    else
    {
      data = db.ExecuteQuery(SELECT_STMT);
    }

    // A null table yields no items.
    if (data != null)
    {
      foreach (DataRow row in data.Rows)
      {
        // Integer columns are cast to the enums without range checks, with 0 or null passed as
        // each column's fallback.
        yield return new ActionSkillMaster(row.GetInt("id", 0), row.GetString("name", (string)null), row.GetString("description", (string)null), (Targetting)row.GetInt("skill_target", 0), (ActionSkillType)row.GetInt("skill_type", 0), row.GetInt("skill_type_param1", 0), row.GetInt("skill_type_param2", 0), row.GetInt("skill_type_param3", 0), (ActionOption)row.GetInt("skill_option", 0), (Targetting)row.GetInt("skill_option_target", 0), row.GetInt("skill_option_param1", 0), row.GetInt("skill_option_param2", 0), row.GetInt("skill_option_param3", 0), (ActionOption)row.GetInt("skill_option2", 0), (Targetting)row.GetInt("skill_option2_target", 0), row.GetInt("skill_option2_param1", 0), row.GetInt("skill_option2_param2", 0), row.GetInt("skill_option2_param3", 0), row.GetInt("trigger_count", 0));
      }
      yield break;
    }
  }


  public override string ToString()
  {
    return "ActionSkillMaster(id=" + this.id + ", name=" + this.name + ", description=" + this.description + ", skill_target=" + this.skill_target + ", skill_type=" + this.skill_type + ", skill_type_param1=" + this.skill_type_param1 + ", skill_type_param2=" + this.skill_type_param2 + ", skill_type_param3=" + this.skill_type_param3 + ", skill_option=" + this.skill_option + ", skill_option_target=" + this.skill_option_target + ", skill_option_param1=" + this.skill_option_param1 + ", skill_option_param2=" + this.skill_option_param2 + ", skill_option_param3=" + this.skill_option_param3 + ", skill_option2=" + this.skill_option2 + ", skill_option2_target=" + this.skill_option2_target + ", skill_option2_param1=" + this.skill_option2_param1 + ", skill_option2_param2=" + this.skill_option2_param2 + ", skill_option2_param3=" + this.skill_option2_param3 + ", trigger_count=" + this.trigger_count + ")";
  }

  /// <summary>
  /// Translated on each call, not cached. Description translates the raw key without the numeric
  /// arguments that SkillDescription supplies.
  /// </summary>
  public string Name { get { return Localizer.Translate(name); } }

  public string Description { get { return Localizer.Translate(description); } }
}
}
