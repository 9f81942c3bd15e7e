/*
 * Reads asset_map_m rows into AssetMapMaster objects, each linking an id to an asset_name inside
 * the bundle named by asset_bundle_name, plus a boolean i18n flag. LoadAll builds the objects
 * lazily as they are enumerated, and ToString prints the fields.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class AssetMapMaster
	{
		private const string SELECT_STMT = "SELECT id, asset_bundle_name, asset_name, i18n FROM asset_map_m";

		public string id;

		public string asset_bundle_name;

		public string asset_name;

		public bool i18n;

		public AssetMapMaster(string id, string asset_bundle_name, string asset_name, bool i18n)
		{
			this.id = id;
			this.asset_bundle_name = asset_bundle_name;
			this.asset_name = asset_name;
			this.i18n = i18n;
		}

		/// <summary>
		/// The query runs when enumeration begins. A non-empty whereClause is pasted after WHERE as
		/// it stands, and an empty one reads the whole table.
		/// </summary>
		public static IEnumerable<AssetMapMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT id, asset_bundle_name, asset_name, i18n FROM asset_map_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT id, asset_bundle_name, asset_name, i18n FROM asset_map_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// i18n is read through GetBool rather than GetInt, so it is held as a bool and
					// prints as True or False in ToString.
					yield return new AssetMapMaster(row.GetString("id", null), row.GetString("asset_bundle_name", null), row.GetString("asset_name", null), row.GetBool("i18n", false));
				}
			}
		}

		public override string ToString()
		{
			return "AssetMapMaster(id=" + this.id + ", asset_bundle_name=" + this.asset_bundle_name + ", asset_name=" + this.asset_name + ", i18n=" + this.i18n + ")";
		}
	}
}
