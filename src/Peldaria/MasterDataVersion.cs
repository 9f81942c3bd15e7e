/*
 * Reads masterdata_version rows into MasterDataVersion objects as LoadAll is enumerated. Each row
 * holds a string key, integer version and history_id values, and a nullable int id.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class MasterDataVersion
	{
		private const string SELECT_STMT = "SELECT key, version, history_id, id FROM masterdata_version";

		public string key;

		public int version;

		public int history_id;

		/// <summary>
		/// Declared as int?, so the constructor accepts null, and ToString prints a null id as
		/// empty text.
		/// </summary>
		public int? id;

		public MasterDataVersion(string key, int version, int history_id, int? id)
		{
			this.key = key;
			this.version = version;
			this.history_id = history_id;
			this.id = id;
		}

		/// <summary>
		/// The query runs on each enumeration, and a non-empty whereClause is appended after WHERE
		/// unchanged.
		/// </summary>
		public static IEnumerable<MasterDataVersion> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT key, version, history_id, id FROM masterdata_version WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT key, version, history_id, id FROM masterdata_version");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// GetInt returns an int, which C# converts implicitly to the int? parameter.
					yield return new MasterDataVersion(row.GetString("key", null), row.GetInt("version", 0), row.GetInt("history_id", 0), row.GetInt("id", 0));
				}
			}
		}

		public override string ToString()
		{
			return "MasterDataVersion(key=" + this.key + ", version=" + this.version + ", history_id=" + this.history_id + ", id=" + this.id + ")";
		}
	}
}
