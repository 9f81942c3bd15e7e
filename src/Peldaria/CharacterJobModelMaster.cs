/*
 * Reads character_job_model_m, where each row pairs a character_m_id with a job_m_id and names a
 * whole_image. LoadAll yields the rows lazily, and ToString prints them.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class CharacterJobModelMaster
	{
		private const string SELECT_STMT = "SELECT character_m_id, job_m_id, whole_image FROM character_job_model_m";

		public int character_m_id;

		public int job_m_id;

		public string whole_image;

		public CharacterJobModelMaster(int character_m_id, int job_m_id, string whole_image)
		{
			this.character_m_id = character_m_id;
			this.job_m_id = job_m_id;
			this.whole_image = whole_image;
		}

		/// <summary>
		/// The class has no single id field. A whereClause such as "character_m_id = 3 AND job_m_id
		/// = 5" is inserted after WHERE unchanged and narrows the read to that pair.
		/// </summary>
		public static IEnumerable<CharacterJobModelMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT character_m_id, job_m_id, whole_image FROM character_job_model_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT character_m_id, job_m_id, whole_image FROM character_job_model_m");
			}
			// When ExecuteQuery returns null, the loop is skipped and the caller sees no rows.
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					yield return new CharacterJobModelMaster(row.GetInt("character_m_id", 0), row.GetInt("job_m_id", 0), row.GetString("whole_image", null));
				}
			}
		}

		public override string ToString()
		{
			return "CharacterJobModelMaster(character_m_id=" + this.character_m_id + ", job_m_id=" + this.job_m_id + ", whole_image=" + this.whole_image + ")";
		}
	}
}
