/*
 * Describes one quest mission from the quest_mission_m table: the kind of goal, an optional target
 * count and the reward it grants. LoadAll builds instances from query rows. Each constructor call
 * wraps the three content columns into an IncentiveContent. Achievement turns the goal type into a
 * localized title and fills in count only for goal types that need a number.
 */
using System.Collections.Generic;

using Peldaria;
using Jalvezo.Common;

namespace Peldaria
{
    public class QuestMissionMaster
    {
        /// <summary>
        /// The column order matches the reads in LoadAll; LoadAll can append a WHERE clause to this
        /// text.
        /// </summary>
        private const string SELECT_STMT = "SELECT id, type, count, content_type, content_id, content_amount FROM quest_mission_m";

        public QuestMissionMaster(int id, QuestMissionCode type, int? count, ContentType content_type, int content_id, int content_amount)
        {
            this.id = id;
            this.type = type;
            this.count = count;
            this.content_type = content_type;
            this.content_id = content_id;
            this.content_amount = content_amount;

            this.Initialize();
        }

        public int id;
        public QuestMissionCode type;
        public int? count;
        public ContentType content_type;
        public int content_id;
        public int content_amount;

        public string Achievement
        {
            get
            {
                // Types outside both groups give an empty string, so a new QuestMissionCode needs
                // a case here to get a title.
                switch (this.type)
                {
                    // 値が必要な条件
                    case QuestMissionCode.total_score:
                    case QuestMissionCode.total_turn:
                    case QuestMissionCode.boss_turn:
                    case QuestMissionCode.max_damage:
                    case QuestMissionCode.final_hp_persent:
                    case QuestMissionCode.max_panels:
                    case QuestMissionCode.max_chains:
                    case QuestMissionCode.use_skills:
                    case QuestMissionCode.fever_count:
                        // The title template for the type receives count as its argument; for
                        // example a max_chains mission with count 10 fills its template with 10.
                        return Localizer.Translate(DictionaryKeys.QuestPrior.AchievementTitleByType[this.type], this.count);

                    // 値が不要な条件
                    case QuestMissionCode.not_damaged:
                    case QuestMissionCode.not_continued:
                    case QuestMissionCode.not_effected:
                        // These titles take no argument, so count is not used.
                        return Localizer.Translate(DictionaryKeys.QuestPrior.AchievementTitleByType[this.type]);

                    default:
                        return string.Empty;
                }
            }
        }

        public IncentiveContent Content { get; private set; }

        private void Initialize()
        {
            this.Content = new IncentiveContent(this.content_id, this.content_type, this.content_amount);
        }

        /// <summary>
        /// This is an iterator: nothing runs, not even the query, until the result is enumerated,
        /// and each new enumeration runs the query again. whereClause is appended after WHERE
        /// unchanged, so it must be valid SQL for this table.
        /// </summary>
        public static IEnumerable<QuestMissionMaster> LoadAll(SqliteDatabase db, string whereClause = "")
        {
            DataTable data = null;
            // An empty clause, the default, selects every row.
            if (whereClause != string.Empty)
            {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            }
            else
            {
                data = db.ExecuteQuery(SELECT_STMT);
            }
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    // Missing columns fall back to 0 through GetInt's default argument.
                    yield return new QuestMissionMaster(
                        row.GetInt("id", 0),
                        (QuestMissionCode)row.GetInt("type", 0),
                        row.GetInt("count", 0),
                        (ContentType)row.GetInt("content_type", 0),
                        row.GetInt("content_id", 0),
                        row.GetInt("content_amount", 0));
                }
            }
        }

        public override string ToString()
        {
            return "QuestMissionMaster("
                 + "id=" + this.id
                 + ", type=" + this.type
                 + ", count=" + this.count
                 + ", content_type=" + this.content_type
                 + ", content_id=" + this.content_id
                 + ", content_amount=" + this.content_amount
                 + ")";
        }
    }
}
