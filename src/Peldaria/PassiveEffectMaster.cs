/*
 * Loads passive effect definitions from the passive_effect_m table of a SqliteDatabase. Integer
 * columns are cast into the PassiveCharacterEffect and Targetting enums. Description translates
 * the stored text through Localizer.
 */
using System.Collections.Generic;
using System.Data;

namespace Peldaria {
	public class PassiveEffectMaster {
		private const string SELECT_STMT = "SELECT id, description, effect_type, effect_target FROM passive_effect_m";

		public int id;
		public string description;
		public PassiveCharacterEffect effect_type;
		public Targetting effect_target;
		
		public PassiveEffectMaster(int id, string description, PassiveCharacterEffect effect_type, Targetting effect_target) {
			this.id = id;
			this.description = description;
			this.effect_type = effect_type;
			this.effect_target = effect_target;
		}

		/// <summary>
		/// This is an iterator, so the query runs only when the result is first enumerated, and it
		/// runs again on each new enumeration. A non-empty whereClause is appended verbatim after
		/// WHERE; an empty one selects every row. A null DataTable yields no items.
		/// </summary>
		public static IEnumerable<PassiveEffectMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data = null;
			if(whereClause != string.Empty)
			{
				data = db.ExecuteQuery(SELECT_STMT+ " WHERE " + whereClause);
			}
			else 
			{
				data = db.ExecuteQuery(SELECT_STMT);
			}

			if(data != null)
			{
				foreach(DataRow row in data.Rows)
				{
					yield return new PassiveEffectMaster(
						row.GetInt("id"), 
						row.GetString("description"),
						(PassiveCharacterEffect)row.GetInt("effect_type"), 
						(Targetting)row.GetInt("effect_target")
						);
				}
			}
		}

		public override string ToString() {
			return "PassiveEffectMaster(id=" + id + ", description=" + description + ", effect_type=" + effect_type + ", effect_target=" + effect_target + ")";
		}

		/// <summary>
		/// Returns the translated text; the description field keeps the untranslated value loaded
		/// from the table.
		/// </summary>
		public string Description {
			get {
				return Localizer.Translate(description);
			}
		}
}
}
