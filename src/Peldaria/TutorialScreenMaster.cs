/*
 * Loads tutorial screen steps from tutorial_screen_m, building one TutorialScreenMaster per row
 * with phase and tap_kind cast from integers. for_return is read as a bool and next_id as a long.
 * LoadAll yields the objects lazily from one query per enumeration. Only description has a
 * localized accessor. mark_key is kept exactly as stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
	public class TutorialScreenMaster
	{
		public long id;
		public TutorialScreenPhase phase;
		public string mark_key;
		public string description;
		public TutorialScreenTapKind tap_kind;
		public bool for_return;
		public long next_id;

		public TutorialScreenMaster(long id, TutorialScreenPhase phase, string mark_key, string description, TutorialScreenTapKind tap_kind, bool for_return, long next_id)
		{
			this.id = id;
			this.phase = phase;
			this.mark_key = mark_key;
			this.description = description;
			this.tap_kind = tap_kind;
			this.for_return = for_return;
			this.next_id = next_id;
		}

	    private const string SELECT_STMT = "SELECT id, phase, mark_key, description, tap_kind, for_return, next_id FROM tutorial_screen_m";
		/// <summary>
		/// The optional condition is appended after " WHERE " unless it equals string.Empty.
		/// Enumerating the result twice queries the database twice.
		/// </summary>
		public static IEnumerable<TutorialScreenMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
            DataTable data = null;
            if (whereClause != string.Empty) {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            } else {
                data = db.ExecuteQuery(SELECT_STMT);
            }
            if (data != null) {
                foreach (var row in data.Rows) {
                    // for_return is passed a false default and next_id 0L. The phase and tap_kind
                    // casts accept any integer, including ones with no defined enum name.
                    yield return new TutorialScreenMaster(
							id: row.GetLong("id", defaultValue: 0L),
							phase: (TutorialScreenPhase)row.GetInt("phase", defaultValue: 0),
							mark_key: row.GetString("mark_key", defaultValue: null),
							description: row.GetString("description", defaultValue: null),
							tap_kind: (TutorialScreenTapKind)row.GetInt("tap_kind", defaultValue: 0),
							for_return: row.GetBool("for_return", defaultValue: false),
							next_id: row.GetLong("next_id", defaultValue: 0L)
	                );
	            }
            }
		}
		
	    public override string ToString()
	    {
		    // Null string fields appear as empty text here, for example "mark_key=,".
		    return "TutorialScreenMaster(id=" + id 
					+ ", phase=" + phase 
					+ ", mark_key=" + mark_key 
					+ ", description=" + description 
					+ ", tap_kind=" + tap_kind 
					+ ", for_return=" + for_return 
					+ ", next_id=" + next_id 
					+ ")";
	    }

		/// <summary>
		/// Translates the raw description key on every read. mark_key is not passed through
		/// Localizer.
		/// </summary>
		public string Description {
			get {
				return Localizer.Translate(description);
			}
		}
	}
}
