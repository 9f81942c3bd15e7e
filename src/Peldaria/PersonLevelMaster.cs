/*
 * Reads person_level_m into PersonLevelMaster objects, one per row. Each holds a level with its
 * level_exp, friend_limit and autoplay_effection as ints.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class PersonLevelMaster
	{
		private const string SELECT_STMT = "SELECT level, level_exp, friend_limit, autoplay_effection FROM person_level_m";

		public int level;

		public int level_exp;

		public int friend_limit;

		public int autoplay_effection;

		public PersonLevelMaster(int level, int level_exp, int friend_limit, int autoplay_effection)
		{
			this.level = level;
			this.level_exp = level_exp;
			this.friend_limit = friend_limit;
			this.autoplay_effection = autoplay_effection;
		}

		/// <summary>
		/// No ORDER BY is sent, so callers that need levels in sequence must sort the results. A
		/// whereClause such as "level = 10" fetches a single row.
		/// </summary>
		public static IEnumerable<PersonLevelMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT level, level_exp, friend_limit, autoplay_effection FROM person_level_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT level, level_exp, friend_limit, autoplay_effection FROM person_level_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// All four columns go through GetInt in SELECT order, starting with level.
					yield return new PersonLevelMaster(row.GetInt("level", 0), row.GetInt("level_exp", 0), row.GetInt("friend_limit", 0), row.GetInt("autoplay_effection", 0));
				}
			}
		}

		public override string ToString()
		{
			// Every field is an int, so no null case arises in this output.
			return "PersonLevelMaster(level=" + this.level + ", level_exp=" + this.level_exp + ", friend_limit=" + this.friend_limit + ", autoplay_effection=" + this.autoplay_effection + ")";
		}
	}
}
