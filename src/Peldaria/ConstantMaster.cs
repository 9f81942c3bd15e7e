/*
 * Reads constant_m as key and value pairs, one ConstantMaster per row, with constant_value held as
 * an int.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class ConstantMaster
	{
		private const string SELECT_STMT = "SELECT constant_key, constant_value FROM constant_m";

		public string constant_key;

		public int constant_value;

		public ConstantMaster(string constant_key, int constant_value)
		{
			this.constant_key = constant_key;
			this.constant_value = constant_value;
		}

		/// <summary>
		/// The query runs only on first enumeration. To read a single constant, pass a condition
		/// such as "constant_key = 'x'", which is appended after WHERE; the caller must supply the
		/// quotes.
		/// </summary>
		public static IEnumerable<ConstantMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT constant_key, constant_value FROM constant_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT constant_key, constant_value FROM constant_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// constant_value is read with GetInt, so the column is handled as a 32-bit
					// integer.
					yield return new ConstantMaster(row.GetString("constant_key", null), row.GetInt("constant_value", 0));
				}
			}
		}

		public override string ToString()
		{
			return "ConstantMaster(constant_key=" + this.constant_key + ", constant_value=" + this.constant_value + ")";
		}
	}
}
