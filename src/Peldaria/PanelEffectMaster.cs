/*
 * Reads panel_effect_m into PanelEffectMaster objects. Each holds a target type and an optional
 * target value, a change type and rate, three generic effect values, and a count_min and count_max
 * pair. LoadAll casts target_type to AttackTargetType and change_type to PanelEffectType, and
 * yields one object per row. ToString prints every field.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class PanelEffectMaster
	{
		private const string SELECT_STMT = "SELECT id, target_type, target_value, change_type, change_rate, effect_value1, effect_value2, effect_value3, count_min, count_max FROM panel_effect_m";

		/// <summary>
		/// Declared long and read with GetLong, so large ids are not truncated.
		/// </summary>
		public long id;

		public AttackTargetType target_type;

		/// <summary>
		/// Nullable, so the constructor accepts null here, and ToString renders null as empty text.
		/// </summary>
		public int? target_value;

		public PanelEffectType change_type;

		public int change_rate;

		/// <summary>
		/// effect_value1 to effect_value3 are plain ints, and this class gives them no meaning.
		/// </summary>
		public int effect_value1;

		public int effect_value2;

		public int effect_value3;

		/// <summary>
		/// Paired with count_max; both are stored exactly as read.
		/// </summary>
		public int count_min;

		public int count_max;

		public PanelEffectMaster(long id, AttackTargetType target_type, int? target_value, PanelEffectType change_type, int change_rate, int effect_value1, int effect_value2, int effect_value3, int count_min, int count_max)
		{
			this.id = id;
			this.target_type = target_type;
			this.target_value = target_value;
			this.change_type = change_type;
			this.change_rate = change_rate;
			this.effect_value1 = effect_value1;
			this.effect_value2 = effect_value2;
			this.effect_value3 = effect_value3;
			this.count_min = count_min;
			this.count_max = count_max;
		}

		/// <summary>
		/// The query runs on each enumeration, and whereClause is inserted after WHERE unchanged.
		/// </summary>
		public static IEnumerable<PanelEffectMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT id, target_type, target_value, change_type, change_rate, effect_value1, effect_value2, effect_value3, count_min, count_max FROM panel_effect_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT id, target_type, target_value, change_type, change_rate, effect_value1, effect_value2, effect_value3, count_min, count_max FROM panel_effect_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					// The ten arguments are positional: id comes through GetLong, two values are
					// enum casts, and seven are plain GetInt reads. The target_value read is
					// converted implicitly to int?.
					yield return new PanelEffectMaster(row.GetLong("id", 0L), (AttackTargetType)row.GetInt("target_type", 0), row.GetInt("target_value", 0), (PanelEffectType)row.GetInt("change_type", 0), row.GetInt("change_rate", 0), row.GetInt("effect_value1", 0), row.GetInt("effect_value2", 0), row.GetInt("effect_value3", 0), row.GetInt("count_min", 0), row.GetInt("count_max", 0));
				}
			}
		}

		public override string ToString()
		{
			return "PanelEffectMaster(id=" + this.id + ", target_type=" + this.target_type + ", target_value=" + this.target_value + ", change_type=" + this.change_type + ", change_rate=" + this.change_rate + ", effect_value1=" + this.effect_value1 + ", effect_value2=" + this.effect_value2 + ", effect_value3=" + this.effect_value3 + ", count_min=" + this.count_min + ", count_max=" + this.count_max + ")";
		}
	}
}
