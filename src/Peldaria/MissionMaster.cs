/*
 * Maps mission_m rows to MissionMaster objects. Each holds the mission's group, type and start
 * trigger as enums, an integer trigger_condition, a string complete_condition, mission_point, a
 * description and an achievement_id string. LoadAll queries lazily and casts the three enum
 * columns from integers. ToString prints every field, showing enums by member name.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class MissionMaster
	{
		private const string SELECT_STMT = "SELECT id, mission_group, type, start_trigger, trigger_condition, complete_condition, mission_point, description, achievement_id FROM mission_m";

		public int id;

		public MissionGroup mission_group;

		public MissionType type;

		public MissionTrigger start_trigger;

		/// <summary>
		/// A plain int beside the start_trigger enum; this class does not interpret its value.
		/// </summary>
		public int trigger_condition;

		/// <summary>
		/// Kept as the raw column string, whereas trigger_condition is an int.
		/// </summary>
		public string complete_condition;

		public int mission_point;

		/// <summary>
		/// Unlike CharacterModelMaster, this class wraps the field in no translating property, so
		/// it is only available as stored.
		/// </summary>
		public string description;

		public string achievement_id;

		public MissionMaster(int id, MissionGroup mission_group, MissionType type, MissionTrigger start_trigger, int trigger_condition, string complete_condition, int mission_point, string description, string achievement_id)
		{
			this.id = id;
			this.mission_group = mission_group;
			this.type = type;
			this.start_trigger = start_trigger;
			this.trigger_condition = trigger_condition;
			this.complete_condition = complete_condition;
			this.mission_point = mission_point;
			this.description = description;
			this.achievement_id = achievement_id;
		}

		/// <summary>
		/// Enumeration runs the SELECT. A whereClause such as "mission_group = 1" compares against
		/// the stored integer, not the enum name.
		/// </summary>
		public static IEnumerable<MissionMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT id, mission_group, type, start_trigger, trigger_condition, complete_condition, mission_point, description, achievement_id FROM mission_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT id, mission_group, type, start_trigger, trigger_condition, complete_condition, mission_point, description, achievement_id FROM mission_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// The casts to MissionGroup, MissionType and MissionTrigger accept any stored
					// integer, so an unknown value becomes an unnamed enum value rather than an
					// error.
					yield return new MissionMaster(row.GetInt("id", 0), (MissionGroup)row.GetInt("mission_group", 0), (MissionType)row.GetInt("type", 0), (MissionTrigger)row.GetInt("start_trigger", 0), row.GetInt("trigger_condition", 0), row.GetString("complete_condition", null), row.GetInt("mission_point", 0), row.GetString("description", null), row.GetString("achievement_id", null));
				}
			}
		}

		public override string ToString()
		{
			return "MissionMaster(id=" + this.id + ", mission_group=" + this.mission_group + ", type=" + this.type + ", start_trigger=" + this.start_trigger + ", trigger_condition=" + this.trigger_condition + ", complete_condition=" + this.complete_condition + ", mission_point=" + this.mission_point + ", description=" + this.description + ", achievement_id=" + this.achievement_id + ")";
		}
	}
}
