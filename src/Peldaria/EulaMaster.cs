/*
 * Reads eula_m rows of category and description text. The Category and Description properties
 * return both fields through Localizer.Translate each time they are read, while LoadAll and
 * ToString work with the stored values.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class EulaMaster
	{
		private const string SELECT_STMT = "SELECT category, description FROM eula_m";

		public string category;

		public string description;

		public string Category
		{
			get
			{
				return Localizer.Translate(this.category);
			}
		}

		public string Description
		{
			get
			{
				return Localizer.Translate(this.description);
			}
		}

		public EulaMaster(string category, string description)
		{
			this.category = category;
			this.description = description;
		}

		/// <summary>
		/// No id column is selected, so rows have no key of their own and arrive in whatever order
		/// SQLite returns. An empty whereClause reads them all.
		/// </summary>
		public static IEnumerable<EulaMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT category, description FROM eula_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT category, description FROM eula_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					yield return new EulaMaster(row.GetString("category", null), row.GetString("description", null));
				}
			}
		}

		public override string ToString()
		{
			return "EulaMaster(category=" + this.category + ", description=" + this.description + ")";
		}
	}
}
