/*
 * Loads enemy_model_manage_m, pairing an integer id with a json string, and yields one object per
 * row.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class EnemyModelManageMaster
	{
		private const string SELECT_STMT = "SELECT id, json FROM enemy_model_manage_m";

		public int id;

		/// <summary>
		/// Kept as the unparsed string from the row; this class neither reads nor checks its
		/// contents.
		/// </summary>
		public string json;

		public EnemyModelManageMaster(int id, string json)
		{
			this.id = id;
			this.json = json;
		}

		public static IEnumerable<EnemyModelManageMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT id, json FROM enemy_model_manage_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT id, json FROM enemy_model_manage_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					yield return new EnemyModelManageMaster(row.GetInt("id", 0), row.GetString("json", null));
				}
			}
		}

		public override string ToString()
		{
			// The whole json string goes into the output, so a long payload makes this text
			// equally long.
			return "EnemyModelManageMaster(id=" + this.id + ", json=" + this.json + ")";
		}
	}
}
