/*
 * Reads effect_path_tree_m rows into EffectPathTreeMaster objects, each an integer id with two
 * string categories, category1 and category2. LoadAll yields them lazily.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class EffectPathTreeMaster
	{
		private const string SELECT_STMT = "SELECT id, category1, category2 FROM effect_path_tree_m";

		public int id;

		public string category1;

		public string category2;

		public EffectPathTreeMaster(int id, string category1, string category2)
		{
			this.id = id;
			this.category1 = category1;
			this.category2 = category2;
		}

		/// <summary>
		/// An empty whereClause reads every row, and a non-empty one is concatenated after WHERE. A
		/// null result table gives an empty sequence.
		/// </summary>
		public static IEnumerable<EffectPathTreeMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT id, category1, category2 FROM effect_path_tree_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT id, category1, category2 FROM effect_path_tree_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					yield return new EffectPathTreeMaster(row.GetInt("id", 0), row.GetString("category1", null), row.GetString("category2", null));
				}
			}
		}

		public override string ToString()
		{
			// A null category prints as empty text after its equals sign, because string
			// concatenation treats null as empty.
			return "EffectPathTreeMaster(id=" + this.id + ", category1=" + this.category1 + ", category2=" + this.category2 + ")";
		}
	}
}
