/*
 * Reads rows of the arousal_skill_m table into objects holding a skill id, raw name and
 * description text, a passive effect id and two effect values. LoadAll runs the query and yields
 * one instance per row; Name and Description pass the stored text through Localizer.
 */
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
public class ArousalSkillMaster
{
	private const string SELECT_STMT = "SELECT id, name, description, passive_effect_m_id, effect_value1, effect_value2" +
	       " FROM arousal_skill_m";

	public int                         id;
	public string                      name;
	public string                      description;
	public int                         passive_effect_m_id;
	public int                         effect_value1;
	public int                         effect_value2;

	public ArousalSkillMaster(int id, string name, string description, int passive_effect_m_id, int effect_value1, int effect_value2)
	{
		this.id                  = id;
		this.name                = name;
		this.description         = description;
		this.passive_effect_m_id = passive_effect_m_id;
		this.effect_value1       = effect_value1;
		this.effect_value2       = effect_value2;

	}

	/// <summary>
	/// The clause text is appended verbatim after " WHERE ", so it must be a complete SQL condition
	/// such as "id = 4". The query runs only when enumeration starts and runs again on every new
	/// enumeration.
	/// </summary>
	public static IEnumerable<ArousalSkillMaster> LoadAll(SqliteDatabase db, string whereClause = "")
	{
		DataTable data = null;

		if (whereClause != string.Empty) {
			data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
		} else {
			data = db.ExecuteQuery(SELECT_STMT);
		}

		if(data != null) {
			foreach (DataRow row in data.Rows) {
				yield return new ArousalSkillMaster(
					row.GetInt   ("id",                  0),
					row.GetString("name"               , null),
					row.GetString("description"        , null),
					row.GetInt   ("passive_effect_m_id", 0),
					row.GetInt   ("effect_value1",       0),
					row.GetInt   ("effect_value2",       0)
				);
			}
		}
	}

	public override string ToString()
	{
		return string.Concat("ArousalSkillMaster(id=", id,
		  ", name=", name, ", description=", description,
		  ", passive_effect_m_id=", passive_effect_m_id, ", effect_value1=", effect_value1,
		  ", effect_value2=", effect_value2, ")");
	}

	/// <summary>
	/// Translates on every read and caches nothing; the name field keeps the untranslated value,
	/// which is what ToString prints.
	/// </summary>
	public string Name
	{
		get { return Localizer.Translate(name); }
	}

	public string Description
	{
		get { return Localizer.Translate(description); }
	}
}
}
