/*
 * Reads tutorial dialog definitions from tutorial_dialog_m, one TutorialDialogMaster per row, with
 * long id and next_id columns and an integer type cast to TutorialType. LoadAll composes the query
 * and streams the objects. The Title, SubTitle and Description properties pass the stored keys to
 * Localizer.Translate on each read, while the public fields keep the untranslated keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
	public class TutorialDialogMaster
	{
		public long id;
		public TutorialType type;
		public string title;
		public string sub_title;
		public string description;
		public string prefab;
		public long next_id;

		public TutorialDialogMaster(long id, TutorialType type, string title, string sub_title, string description, string prefab, long next_id)
		{
			this.id = id;
			this.type = type;
			this.title = title;
			this.sub_title = sub_title;
			this.description = description;
			this.prefab = prefab;
			this.next_id = next_id;
		}

	    private const string SELECT_STMT = "SELECT id, type, title, sub_title, description, prefab, next_id FROM tutorial_dialog_m";
		/// <summary>
		/// The query runs lazily on first enumeration and again on every later enumeration of the
		/// returned sequence.
		/// </summary>
		public static IEnumerable<TutorialDialogMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
            DataTable data = null;
            if (whereClause != string.Empty) {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            } else {
                data = db.ExecuteQuery(SELECT_STMT);
            }
            if (data != null) {
                foreach (var row in data.Rows) {
                    // id and next_id are read with GetLong and a 0L default. type goes through
                    // GetInt and a cast. An enum cast does not check the value, so an unknown
                    // number becomes a TutorialType with no name, which prints as the number.
                    yield return new TutorialDialogMaster(
							id: row.GetLong("id", defaultValue: 0L),
							type: (TutorialType)row.GetInt("type", defaultValue: 0),
							title: row.GetString("title", defaultValue: null),
							sub_title: row.GetString("sub_title", defaultValue: null),
							description: row.GetString("description", defaultValue: null),
							prefab: row.GetString("prefab", defaultValue: null),
							next_id: row.GetLong("next_id", defaultValue: 0L)
	                );
	            }
            }
		}
		
	    public override string ToString()
	    {
		    // String concatenation treats null as empty text, so a row with no title prints as
		    // "title=,".
		    return "TutorialDialogMaster(id=" + id 
					+ ", type=" + type 
					+ ", title=" + title 
					+ ", sub_title=" + sub_title 
					+ ", description=" + description 
					+ ", prefab=" + prefab 
					+ ", next_id=" + next_id 
					+ ")";
	    }

		/// <summary>
		/// Each getter translates on every call with no caching in this class. The raw title field
		/// is left untouched.
		/// </summary>
		public string Title {
			get {
				return Localizer.Translate(title);
			}
		}

		public string SubTitle {
			get {
				return Localizer.Translate(sub_title);
			}
		}

		public string Description {
			get {
				return Localizer.Translate(description);
			}
		}
	}
}
