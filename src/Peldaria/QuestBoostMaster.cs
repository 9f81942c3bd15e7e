/*
 * Represents one row of the quest boost master table, loaded from SQLite by LoadAll, and prepares
 * a localized description with the row's value filled in at construction. Title and Description
 * translate the raw keys again on each read.
 */
using System.Collections.Generic;

namespace Peldaria
{
	public class QuestBoostMaster
	{
		private const string SELECT_STMT = "SELECT boost_type, level, title, description, stone, value FROM quest_boost_m";

		public PassiveCharacterEffect boost_type;
		public int level;
		public string title;
		public string description;
		public int stone;
		public int value;

		public QuestBoostMaster(PassiveCharacterEffect boost_type, int level, string title, string description, int stone, int value)
		{
			this.boost_type = boost_type;
			this.level = level;
			this.title = title;
			this.description = description;
			this.stone = stone;
			this.value = value;
			Initialize();
		}

		public string ContentDescription
		{
			get;
			private set;
		}

		private void Initialize()
		{
			switch (this.boost_type)
			{
				case PassiveCharacterEffect.inc_optime:
					// Operation-time values are divided by 100 and shown with at most one decimal:
					// 150 becomes 1.5 and 200 becomes 2.
					float target = this.value / 100f;
					this.ContentDescription = Localizer.Translate(this.description, string.Format("{0:0.#}", target));
					break;
				default:
					// Every other boost type passes the raw integer value.
					this.ContentDescription = Localizer.Translate(this.description, this.value);
					break;
			}
		}

		/// <summary>
		/// Data load
		/// </summary>
		/// <returns>IEnumerable::QuestBoostMaster</returns>
		/// <param name="db">Db.</param>
		/// <param name="whereClause">Where clause.</param>
		public static IEnumerable<QuestBoostMaster> LoadAll(SqliteDatabase db, string whereClause = "")
		{
			DataTable data = null;
			// An empty clause selects every row; otherwise the text is appended after WHERE as
			// given.
			if (whereClause != string.Empty)
			{
				data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
			}
			else
			{
				data = db.ExecuteQuery(SELECT_STMT);
			}
			// As an iterator, the query runs only when enumeration starts, and a null result
			// yields no items.
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					yield return new QuestBoostMaster(
						(PassiveCharacterEffect)row.GetInt("boost_type", 0),
						row.GetInt("level", 0),
						row.GetString("title", null),
						row.GetString("description", null),
						row.GetInt("stone", 0),
						row.GetInt("value", 0)
						   );
				}
			}
		}

		public override string ToString()
		{
			return "QuestBoostMaster(boost_type=" + this.boost_type + ", level=" + this.level + ", title=" + this.title + ", description=" + this.description + ", stone=" + this.stone + ", value=" + this.value + ")";
		}

		public string Title
		{
			get
			{
				return Localizer.Translate(this.title);
			}
		}

		public string Description
		{
			get
			{
				return Localizer.Translate(this.description);
			}
		}
	}
}
