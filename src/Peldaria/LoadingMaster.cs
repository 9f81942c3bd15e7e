/*
 * Reads loading_m rows of id, title, description and asset into LoadingMaster objects. Title and
 * Description translate their stored text on each access.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class LoadingMaster
	{
		private const string SELECT_STMT = "SELECT id, title, description, asset FROM loading_m";

		/// <summary>
		/// Declared long and read with GetLong, so ids beyond int.MaxValue load without truncation.
		/// </summary>
		public long id;

		public string title;

		public string description;

		public string asset;

		public string Title
		{
			get
			{
				return Localizer.Translate(this.title);
			}
		}

		/// <summary>
		/// Works like Title: there is no caching, and each get makes a new Localizer.Translate
		/// call.
		/// </summary>
		public string Description
		{
			get
			{
				return Localizer.Translate(this.description);
			}
		}

		public LoadingMaster(long id, string title, string description, string asset)
		{
			this.id = id;
			this.title = title;
			this.description = description;
			this.asset = asset;
		}

		/// <summary>
		/// Enumeration starts the query, and with the default empty whereClause every row is
		/// returned.
		/// </summary>
		public static IEnumerable<LoadingMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT id, title, description, asset FROM loading_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT id, title, description, asset FROM loading_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					yield return new LoadingMaster(row.GetLong("id", 0L), row.GetString("title", null), row.GetString("description", null), row.GetString("asset", null));
				}
			}
		}

		public override string ToString()
		{
			return "LoadingMaster(id=" + this.id + ", title=" + this.title + ", description=" + this.description + ", asset=" + this.asset + ")";
		}
	}
}
