/*
 * Reads dummy_partner_m into DummyPartnerMaster objects. Each holds name and user_comment text, a
 * level, character, job, job level and accessory ids, and the integer fields last_login_at,
 * release_start and release_end. LoadAll queries lazily and copies each row into the constructor.
 * Name and UserComment translate the stored text through Localizer.Translate on each read, while
 * ToString prints the raw fields.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class DummyPartnerMaster
	{
		private const string SELECT_STMT = "SELECT id, name, user_comment, level, character_m_id, job_m_id, job_level, accessory_m_id, last_login_at, release_start, release_end FROM dummy_partner_m";

		public int id;

		public string name;

		public string user_comment;

		public int level;

		public int character_m_id;

		public int job_m_id;

		public int job_level;

		public int accessory_m_id;

		/// <summary>
		/// Held as a 32-bit int, as are release_start and release_end, and the loader reads all
		/// three with GetInt.
		/// </summary>
		public int last_login_at;

		public int release_start;

		public int release_end;

		/// <summary>
		/// Translated on every access, while the name field keeps the untranslated value that
		/// ToString shows.
		/// </summary>
		public string Name
		{
			get
			{
				return Localizer.Translate(this.name);
			}
		}

		/// <summary>
		/// Calls Localizer.Translate on user_comment each time and leaves the stored field as it
		/// is.
		/// </summary>
		public string UserComment
		{
			get
			{
				return Localizer.Translate(this.user_comment);
			}
		}

		public DummyPartnerMaster(int id, string name, string user_comment, int level, int character_m_id, int job_m_id, int job_level, int accessory_m_id, int last_login_at, int release_start, int release_end)
		{
			this.id = id;
			this.name = name;
			this.user_comment = user_comment;
			this.level = level;
			this.character_m_id = character_m_id;
			this.job_m_id = job_m_id;
			this.job_level = job_level;
			this.accessory_m_id = accessory_m_id;
			this.last_login_at = last_login_at;
			this.release_start = release_start;
			this.release_end = release_end;
		}

		/// <summary>
		/// The query runs only once the returned sequence is enumerated. Pass whereClause without
		/// the WHERE keyword, because LoadAll adds it.
		/// </summary>
		public static IEnumerable<DummyPartnerMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT id, name, user_comment, level, character_m_id, job_m_id, job_level, accessory_m_id, last_login_at, release_start, release_end FROM dummy_partner_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT id, name, user_comment, level, character_m_id, job_m_id, job_level, accessory_m_id, last_login_at, release_start, release_end FROM dummy_partner_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// Nine of the eleven arguments are ints read by position. Swapping two
					// neighbours such as job_m_id and job_level would still compile, so the order
					// must match the constructor exactly.
					yield return new DummyPartnerMaster(row.GetInt("id", 0), row.GetString("name", null), row.GetString("user_comment", null), row.GetInt("level", 0), row.GetInt("character_m_id", 0), row.GetInt("job_m_id", 0), row.GetInt("job_level", 0), row.GetInt("accessory_m_id", 0), row.GetInt("last_login_at", 0), row.GetInt("release_start", 0), row.GetInt("release_end", 0));
				}
			}
		}

		public override string ToString()
		{
			return "DummyPartnerMaster(id=" + this.id + ", name=" + this.name + ", user_comment=" + this.user_comment + ", level=" + this.level + ", character_m_id=" + this.character_m_id + ", job_m_id=" + this.job_m_id + ", job_level=" + this.job_level + ", accessory_m_id=" + this.accessory_m_id + ", last_login_at=" + this.last_login_at + ", release_start=" + this.release_start + ", release_end=" + this.release_end + ")";
		}
	}
}
