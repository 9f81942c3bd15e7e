/*
 * Loads unstable_job_model_manage_m rows, each pairing a job_m_id and a Gender with a json string,
 * and yields one UnstableJobModelManageMaster per row. The query is built once per enumeration,
 * with an optional appended condition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
	public class UnstableJobModelManageMaster
	{
		/// <summary>
		/// There is no single id column. A row is described by job_m_id together with gender.
		/// </summary>
		public int job_m_id;
		public Gender gender;
		public string json;

		public UnstableJobModelManageMaster(int job_m_id, Gender gender, string json)
		{
			this.job_m_id = job_m_id;
			this.gender = gender;
			this.json = json;
		}

	    private const string SELECT_STMT = "SELECT job_m_id, gender, json FROM unstable_job_model_manage_m";
		/// <summary>
		/// Nothing is queried until the sequence is enumerated, and each enumeration queries again.
		/// </summary>
		public static IEnumerable<UnstableJobModelManageMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
            DataTable data = null;
            if (whereClause != string.Empty) {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            } else {
                data = db.ExecuteQuery(SELECT_STMT);
            }
            if (data != null) {
                foreach (var row in data.Rows) {
                    // gender is cast from an integer without range checking. json stays unparsed,
                    // with null as its default.
                    yield return new UnstableJobModelManageMaster(
							job_m_id: row.GetInt("job_m_id", defaultValue: 0),
							gender: (Gender)row.GetInt("gender", defaultValue: 0),
							json: row.GetString("json", defaultValue: null)
	                );
	            }
            }
		}
		
	    public override string ToString()
	    {
		    return "UnstableJobModelManageMaster(job_m_id=" + job_m_id 
					+ ", gender=" + gender 
					+ ", json=" + json 
					+ ")";
	    }
	}
}
