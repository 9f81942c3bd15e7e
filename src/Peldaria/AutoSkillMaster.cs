/*
 * Represents one row of auto_skill_m, read from SQLite by LoadAll. EffectMaster fetches the linked
 * passive effect by passive_effect_m_id through a short-lived PassiveEffectMasterConnection and
 * caches it. SkillDescription caches the description key translated with the two effect values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Peldaria {
public class AutoSkillMaster
{
  private const string SELECT_STMT = "SELECT id, name, description, passive_effect_m_id, effect_value1, effect_value2 FROM auto_skill_m";

  private PassiveEffectMaster effectMaster;
  private string skillDescription;

  public int id;

  public string name;

  public string description;

  public int passive_effect_m_id;

  public int effect_value1;

  public int effect_value2;


  public AutoSkillMaster(int id, string name, string description, int passive_effect_m_id, int effect_value1, int effect_value2) {
    this.id = id;
    this.name = name;
    this.description = description;
    this.passive_effect_m_id = passive_effect_m_id;
    this.effect_value1 = effect_value1;
    this.effect_value2 = effect_value2;
  }


  /// <summary>
  /// A null lookup result is not cached, so the connection is opened again on the next access.
  /// </summary>
  public PassiveEffectMaster EffectMaster
  {
    get
    {
      if (effectMaster != null)
        return effectMaster;

      // The using block disposes the connection right after the single lookup.
      using (var access = new PassiveEffectMasterConnection())
      {
        effectMaster = access.GetById(passive_effect_m_id);
      }
      return effectMaster;
    }
  }

  public string SkillDescription
  {
    get
    {
      // A null or empty translation is not kept, so it is translated again on the next access.
      if (string.IsNullOrEmpty(skillDescription))
      {
        skillDescription = Localizer.Translate(description, effect_value1, effect_value2);
      }
      return skillDescription;
    }
  }

  /// <summary>
  /// Follows the same deferred query pattern as ActionSkillMaster.LoadAll. A non-empty whereClause
  /// goes after WHERE, and a null table yields nothing.
  /// </summary>
  public static IEnumerable<AutoSkillMaster> LoadAll(SqliteDatabase db, string whereClause = "")
  {
    DataTable data = null;

    if (whereClause != string.Empty)
    {
      data = db.ExecuteQuery("SELECT id, name, description, passive_effect_m_id, effect_value1, effect_value2 FROM auto_skill_m WHERE " + whereClause);
    }
    else
    {
      data = db.ExecuteQuery(SELECT_STMT);
    }

    if (data != null)
    {
      foreach (DataRow row in data.Rows)
      {
        yield return new AutoSkillMaster(row.GetInt("id", 0), row.GetString("name", (string) null), row.GetString("description", (string) null), row.GetInt("passive_effect_m_id", 0), row.GetInt("effect_value1", 0), row.GetInt("effect_value2", 0));
      }
      yield break;
    }
  }

  public override string ToString()
  {
    return "AutoSkillMaster(id=" + this.id + ", name=" + this.name + ", description=" + this.description + ", passive_effect_m_id=" + this.passive_effect_m_id + ", effect_value1=" + this.effect_value1 + ", effect_value2=" + this.effect_value2 + ")";
  }

  /// <summary>
  /// Translated on each call. Description passes no effect values, unlike SkillDescription.
  /// </summary>
  public string Name { get { return Localizer.Translate(name); } }

  public string Description { get { return Localizer.Translate(description); } }
}
}
