/*
 * Loads job_model_manage_m rows, each keyed by a job_m_id and a Gender with an attached json
 * string, and yields them lazily from LoadAll.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class JobModelManageMaster
	{
		private const string SELECT_STMT = "SELECT job_m_id, gender, json FROM job_model_manage_m";

		public int job_m_id;

		public Gender gender;

		public string json;

		public JobModelManageMaster(int job_m_id, Gender gender, string json)
		{
			this.job_m_id = job_m_id;
			this.gender = gender;
			this.json = json;
		}

		/// <summary>
		/// A non-empty whereClause is placed after WHERE unchanged, and the default empty one reads
		/// every row.
		/// </summary>
		public static IEnumerable<JobModelManageMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT job_m_id, gender, json FROM job_model_manage_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT job_m_id, gender, json FROM job_model_manage_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// The gender column arrives as an int and is cast to Gender with no range
					// check, so an unlisted number survives as an unnamed value and prints as that
					// number in ToString.
					yield return new JobModelManageMaster(row.GetInt("job_m_id", 0), (Gender)row.GetInt("gender", 0), row.GetString("json", null));
				}
			}
		}

		public override string ToString()
		{
			return "JobModelManageMaster(job_m_id=" + this.job_m_id + ", gender=" + this.gender + ", json=" + this.json + ")";
		}
	}
}
