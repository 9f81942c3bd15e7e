/*
 * Loads the app_version and id pairs of asset_version_m, and LoadAll yields one object per row as
 * the caller enumerates.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class AssetVersionMaster
	{
		private const string SELECT_STMT = "SELECT app_version, id FROM asset_version_m";

		public string app_version;

		public int id;

		public AssetVersionMaster(string app_version, int id)
		{
			this.app_version = app_version;
			this.id = id;
		}

		/// <summary>
		/// Each enumeration repeats the query, and a non-empty whereClause is placed after WHERE
		/// unchanged.
		/// </summary>
		public static IEnumerable<AssetVersionMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT app_version, id FROM asset_version_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT app_version, id FROM asset_version_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// Arguments follow the SELECT and constructor order, with app_version first
					// and then id.
					yield return new AssetVersionMaster(row.GetString("app_version", null), row.GetInt("id", 0));
				}
			}
		}

		public override string ToString()
		{
			// app_version is concatenated directly, so a null value prints as nothing after its
			// equals sign.
			return "AssetVersionMaster(app_version=" + this.app_version + ", id=" + this.id + ")";
		}
	}
}
