/*
 * Loads asset bundle records from unstable_asset_bundle_m, one UnstableAssetBundleMaster per row,
 * keyed by a string id. Each record keeps a bundle name and version, a separate file size and
 * checksum for iOS and for Android, a dependencies string and a download_type cast from an
 * integer. LoadAll composes the query, with an optional appended condition, and yields records
 * lazily. This class only carries the values and neither picks a platform nor parses dependencies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
	public class UnstableAssetBundleMaster
	{
		public string id;
		public string asset_bundle_name;
		public string version;
		/// <summary>
		/// The iOS and Android size and checksum are independent fields. Reading the right pair for
		/// the running platform is left to whoever uses the record.
		/// </summary>
		public long ios_file_size;
		public string ios_checksum;
		public long android_file_size;
		public string android_checksum;
		/// <summary>
		/// Held as the single stored string. No splitting or lookup of the bundles it names happens
		/// here.
		/// </summary>
		public string dependencies;
		public DownloadType download_type;

		public UnstableAssetBundleMaster(string id, string asset_bundle_name, string version, long ios_file_size, string ios_checksum, long android_file_size, string android_checksum, string dependencies, DownloadType download_type)
		{
			this.id = id;
			this.asset_bundle_name = asset_bundle_name;
			this.version = version;
			this.ios_file_size = ios_file_size;
			this.ios_checksum = ios_checksum;
			this.android_file_size = android_file_size;
			this.android_checksum = android_checksum;
			this.dependencies = dependencies;
			this.download_type = download_type;
		}

	    private const string SELECT_STMT = "SELECT id, asset_bundle_name, version, ios_file_size, ios_checksum, android_file_size, android_checksum, dependencies, download_type FROM unstable_asset_bundle_m";
		/// <summary>
		/// Lazily enumerated, so the query runs when iteration starts and again on each fresh
		/// enumeration.
		/// </summary>
		public static IEnumerable<UnstableAssetBundleMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
            DataTable data = null;
            if (whereClause != string.Empty) {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            } else {
                data = db.ExecuteQuery(SELECT_STMT);
            }
            if (data != null) {
                foreach (var row in data.Rows) {
                    // Both file sizes are read with GetLong and a 0L default, and every text
                    // column, including id, with a null default. download_type accepts any integer
                    // through the enum cast.
                    yield return new UnstableAssetBundleMaster(
							id: row.GetString("id", defaultValue: null),
							asset_bundle_name: row.GetString("asset_bundle_name", defaultValue: null),
							version: row.GetString("version", defaultValue: null),
							ios_file_size: row.GetLong("ios_file_size", defaultValue: 0L),
							ios_checksum: row.GetString("ios_checksum", defaultValue: null),
							android_file_size: row.GetLong("android_file_size", defaultValue: 0L),
							android_checksum: row.GetString("android_checksum", defaultValue: null),
							dependencies: row.GetString("dependencies", defaultValue: null),
							download_type: (DownloadType)row.GetInt("download_type", defaultValue: 0)
	                );
	            }
            }
		}
		
	    public override string ToString()
	    {
		    // Concatenation prints null fields as empty text and longs in decimal, for example
		    // "ios_file_size=0".
		    return "UnstableAssetBundleMaster(id=" + id 
					+ ", asset_bundle_name=" + asset_bundle_name 
					+ ", version=" + version 
					+ ", ios_file_size=" + ios_file_size 
					+ ", ios_checksum=" + ios_checksum 
					+ ", android_file_size=" + android_file_size 
					+ ", android_checksum=" + android_checksum 
					+ ", dependencies=" + dependencies 
					+ ", download_type=" + download_type 
					+ ")";
	    }
	}
}
