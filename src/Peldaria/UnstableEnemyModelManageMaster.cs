/*
 * Loads unstable_enemy_model_manage_m rows as pairs of an integer id and a json string, yielding
 * one UnstableEnemyModelManageMaster per row from a single optional-filtered query.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
	public class UnstableEnemyModelManageMaster
	{
		public int id;
		/// <summary>
		/// Kept exactly as stored. Nothing in this class parses or validates the JSON text.
		/// </summary>
		public string json;

		public UnstableEnemyModelManageMaster(int id, string json)
		{
			this.id = id;
			this.json = json;
		}

	    private const string SELECT_STMT = "SELECT id, json FROM unstable_enemy_model_manage_m";
		/// <summary>
		/// Iterator method: the SELECT runs when enumeration begins and reruns for every new
		/// enumeration.
		/// </summary>
		public static IEnumerable<UnstableEnemyModelManageMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
            DataTable data = null;
            if (whereClause != string.Empty) {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            } else {
                data = db.ExecuteQuery(SELECT_STMT);
            }
            if (data != null) {
                foreach (var row in data.Rows) {
                    // id is read with a default of 0 and json with a default of null.
                    yield return new UnstableEnemyModelManageMaster(
							id: row.GetInt("id", defaultValue: 0),
							json: row.GetString("json", defaultValue: null)
	                );
	            }
            }
		}
		
	    public override string ToString()
	    {
		    return "UnstableEnemyModelManageMaster(id=" + id 
					+ ", json=" + json 
					+ ")";
	    }
	}
}
