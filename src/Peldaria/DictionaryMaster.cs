/*
 * Loads dictionary_m rows into DictionaryMaster objects as the caller enumerates LoadAll. Each row
 * holds a common_keyword and the en and ja text columns.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class DictionaryMaster
	{
		private const string SELECT_STMT = "SELECT common_keyword, en, ja FROM dictionary_m";

		public string common_keyword;

		public string en;

		public string ja;

		public DictionaryMaster(string common_keyword, string en, string ja)
		{
			this.common_keyword = common_keyword;
			this.en = en;
			this.ja = ja;
		}

		/// <summary>
		/// Each enumeration issues a new query. An empty whereClause returns the whole table, and
		/// anything else is placed after WHERE unchanged.
		/// </summary>
		public static IEnumerable<DictionaryMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT common_keyword, en, ja FROM dictionary_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT common_keyword, en, ja FROM dictionary_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// The column order common_keyword, en, ja matches both the SELECT text and the
					// constructor parameters.
					yield return new DictionaryMaster(row.GetString("common_keyword", null), row.GetString("en", null), row.GetString("ja", null));
				}
			}
		}

		public override string ToString()
		{
			return "DictionaryMaster(common_keyword=" + this.common_keyword + ", en=" + this.en + ", ja=" + this.ja + ")";
		}
	}
}
