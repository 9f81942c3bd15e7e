/*
 * Maps rows of the asset_bundle_m SQLite table to plain objects. LoadAll runs one SELECT, which a
 * caller-supplied condition can narrow, and lazily builds one AssetBundleMaster per returned row
 * through the constructor. The constructor copies every column into a public field. File size and
 * checksum are kept separately for iOS and Android, and download_type arrives as an integer that
 * is cast to DownloadType. ToString prints every raw field.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class AssetBundleMaster
	{
		/// <summary>
		/// Same select text that LoadAll sends, with the same column order.
		/// </summary>
		private const string SELECT_STMT = "SELECT id, asset_bundle_name, version, ios_file_size, ios_checksum, android_file_size, android_checksum, dependencies, download_type FROM asset_bundle_m";

		public string id;

		public string asset_bundle_name;

		public string version;

		public long ios_file_size;

		public string ios_checksum;

		public long android_file_size;

		public string android_checksum;

		public string dependencies;

		public DownloadType download_type;

		public AssetBundleMaster(string id, string asset_bundle_name, string version, long ios_file_size, string ios_checksum, long android_file_size, string android_checksum, string dependencies, DownloadType download_type)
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

		/// <summary>
		/// This is an iterator method, so no query runs until the caller starts enumerating, and
		/// each new enumeration runs the query again. An empty whereClause, the default, reads
		/// every row. Any other text is appended after WHERE verbatim, so it must be a complete SQL
		/// condition over the listed columns, without the WHERE keyword.
		/// </summary>
		public static IEnumerable<AssetBundleMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT id, asset_bundle_name, version, ios_file_size, ios_checksum, android_file_size, android_checksum, dependencies, download_type FROM asset_bundle_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT id, asset_bundle_name, version, ios_file_size, ios_checksum, android_file_size, android_checksum, dependencies, download_type FROM asset_bundle_m");
			}
			// A null table yields an empty sequence rather than an exception. Rows come back in
			// whatever order SQLite returns, since the query has no ORDER BY.
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// GetLong keeps file sizes above int.MaxValue (about 2.1 billion) intact. The
					// cast to DownloadType does no range check, so an unknown number becomes an
					// enum value with no name.
					yield return new AssetBundleMaster(row.GetString("id", null), row.GetString("asset_bundle_name", null), row.GetString("version", null), row.GetLong("ios_file_size", 0L), row.GetString("ios_checksum", null), row.GetLong("android_file_size", 0L), row.GetString("android_checksum", null), row.GetString("dependencies", null), (DownloadType)row.GetInt("download_type", 0));
				}
			}
		}

		public override string ToString()
		{
			return "AssetBundleMaster(id=" + this.id + ", asset_bundle_name=" + this.asset_bundle_name + ", version=" + this.version + ", ios_file_size=" + this.ios_file_size + ", ios_checksum=" + this.ios_checksum + ", android_file_size=" + this.android_file_size + ", android_checksum=" + this.android_checksum + ", dependencies=" + this.dependencies + ", download_type=" + this.download_type + ")";
		}
	}
}
