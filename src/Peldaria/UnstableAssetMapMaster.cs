/*
 * Loads rows of unstable_asset_map_m into UnstableAssetMapMaster objects, each linking a string id
 * to a bundle name, an asset name and an i18n flag. LoadAll builds one SELECT, with an optional
 * condition, and yields an object per row as the sequence is enumerated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
	public class UnstableAssetMapMaster
	{
		public string id;
		public string asset_bundle_name;
		public string asset_name;
		/// <summary>
		/// Read with GetBool and a false default. This class only stores the flag and does nothing
		/// with it.
		/// </summary>
		public bool i18n;

		public UnstableAssetMapMaster(string id, string asset_bundle_name, string asset_name, bool i18n)
		{
			this.id = id;
			this.asset_bundle_name = asset_bundle_name;
			this.asset_name = asset_name;
			this.i18n = i18n;
		}

	    private const string SELECT_STMT = "SELECT id, asset_bundle_name, asset_name, i18n FROM unstable_asset_map_m";
		/// <summary>
		/// A non-empty whereClause is joined after " WHERE ". The query runs lazily, once per
		/// enumeration of the result.
		/// </summary>
		public static IEnumerable<UnstableAssetMapMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
            DataTable data = null;
            if (whereClause != string.Empty) {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            } else {
                data = db.ExecuteQuery(SELECT_STMT);
            }
            if (data != null) {
                foreach (var row in data.Rows) {
                    // All three text columns are given a null default, so an unmapped value can
                    // come through as null.
                    yield return new UnstableAssetMapMaster(
							id: row.GetString("id", defaultValue: null),
							asset_bundle_name: row.GetString("asset_bundle_name", defaultValue: null),
							asset_name: row.GetString("asset_name", defaultValue: null),
							i18n: row.GetBool("i18n", defaultValue: false)
	                );
	            }
            }
		}
		
	    public override string ToString()
	    {
		    return "UnstableAssetMapMaster(id=" + id 
					+ ", asset_bundle_name=" + asset_bundle_name 
					+ ", asset_name=" + asset_name 
					+ ", i18n=" + i18n 
					+ ")";
	    }
	}
}
