/*
 * Reads item_character_bonus_m into objects that tie an item_m_id and a character_m_id to an
 * integer bonus_rate, one object per row, as LoadAll is enumerated.
 */
using System.Collections.Generic;
namespace Peldaria
{
	public class ItemCharacterBonusMaster
	{
		private const string SELECT_STMT = "SELECT item_m_id, character_m_id, bonus_rate FROM item_character_bonus_m";

		public int item_m_id;

		public int character_m_id;

		/// <summary>
		/// Stored exactly as GetInt returns it; this class applies no scale or unit to it.
		/// </summary>
		public int bonus_rate;

		public ItemCharacterBonusMaster(int item_m_id, int character_m_id, int bonus_rate)
		{
			this.item_m_id = item_m_id;
			this.character_m_id = character_m_id;
			this.bonus_rate = bonus_rate;
		}

		/// <summary>
		/// To query one pairing, put a condition on both ids, for example "item_m_id = 10 AND
		/// character_m_id = 2". It is appended after WHERE as written, and the query runs only on
		/// enumeration.
		/// </summary>
		public static IEnumerable<ItemCharacterBonusMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data;
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery("SELECT item_m_id, character_m_id, bonus_rate FROM item_character_bonus_m WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery("SELECT item_m_id, character_m_id, bonus_rate FROM item_character_bonus_m");
			}
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					yield return new ItemCharacterBonusMaster(row.GetInt("item_m_id", 0), row.GetInt("character_m_id", 0), row.GetInt("bonus_rate", 0));
				}
			}
		}

		public override string ToString()
		{
			return "ItemCharacterBonusMaster(item_m_id=" + this.item_m_id + ", character_m_id=" + this.character_m_id + ", bonus_rate=" + this.bonus_rate + ")";
		}
	}
}
