/*
 * Holds one row of the quest_stage_const_m table, which holds fixed settings for a stage:
 * difficulty, recommended job, turn target, the locking stage and the play-mode flags. LoadAll
 * runs one SELECT on a SqliteDatabase and builds a record per row. Records are handed out lazily
 * as the caller enumerates. RareDrops turns the underscore-joined rare_item_ids text into integers
 * on its first read and keeps that list for later reads.
 */
using System.Collections.Generic;

namespace Peldaria
{
    public class QuestStageConstMaster
    {
        public int area_id;
        public int stage_id;
        public DifficultyCode difficulty;
        public JobKind recommended_job;
        public int target_turn;
        public int locking_stage_id;
        public bool multiplay_only;
        /// <summary>
        /// Holds either the literal "none" or item ids joined by '_', such as "101_205". RareDrops
        /// reads it in that form.
        /// </summary>
        public string rare_item_ids;
        public bool scenario_only;
        public PanelType panel_type;
        public bool single_only;

        public QuestStageConstMaster(int area_id, int stage_id, DifficultyCode difficulty, JobKind recommended_job, int target_turn, int locking_stage_id, bool multiplay_only, string rare_item_ids, bool scenario_only, PanelType panel_type, bool single_only)
        {
            this.area_id = area_id;
            this.stage_id = stage_id;
            this.difficulty = difficulty;
            this.recommended_job = recommended_job;
            this.target_turn = target_turn;
            this.locking_stage_id = locking_stage_id;
            this.multiplay_only = multiplay_only;
            this.rare_item_ids = rare_item_ids;
            this.scenario_only = scenario_only;
            this.panel_type = panel_type;
            this.single_only = single_only;
        }


        /// <summary>
        /// Stays null until RareDrops is first read, and is then reused.
        /// </summary>
        private List<int> rareDrops;
        public List<int> RareDrops
        {
            get
            {
                // Parsing happens only once, so a later change to rare_item_ids does not show up
                // in the cached list.
                if (rareDrops == null)
                {
                    rareDrops = new List<int>();
                    // The text "none" yields an empty list, and that empty list is cached too.
                    if (rare_item_ids == "none")
                    {
                        return rareDrops;
                    }
                    // For example, "101_205" splits into "101" and "205" and yields [101, 205]. A
                    // piece that is not a number, such as the empty piece from "101__205", makes
                    // int.Parse throw. A null value makes Split throw.
                    var strs = rare_item_ids.Split(new char[] { '_' });
                    foreach (var s in strs)
                    {
                        rareDrops.Add(int.Parse(s));
                    }
                }
                return rareDrops;
            }
        }


        private const string SELECT_STMT = "SELECT area_id, stage_id, difficulty, recommended_job, target_turn, locking_stage_id, multiplay_only, rare_item_ids, scenario_only, panel_type, single_only FROM quest_stage_const_m";
        /// <summary>
        /// whereClause is pasted as raw SQL after " WHERE ", and the empty default selects every
        /// row. As an iterator, the method runs no query until enumeration starts, and it runs the
        /// query again on each new enumeration.
        /// </summary>
        public static IEnumerable<QuestStageConstMaster> LoadAll(SqliteDatabase db, string whereClause = "")
        {
            DataTable data = null;
            if (whereClause != string.Empty)
            {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            }
            else
            {
                data = db.ExecuteQuery(SELECT_STMT);
            }
            // A null result from ExecuteQuery yields an empty sequence.
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    // A missing column falls back to 0, false or null. The int values are cast to
                    // the enums without any check, so an unknown number stays an unnamed enum
                    // value.
                    var record = new QuestStageConstMaster(
                        row.GetInt("area_id", 0),
                        row.GetInt("stage_id", 0),
                        (DifficultyCode)row.GetInt("difficulty", 0),
                        (JobKind)row.GetInt("recommended_job", 0),
                        row.GetInt("target_turn", 0),
                        row.GetInt("locking_stage_id", 0),
                        row.GetBool("multiplay_only", false),
                        row.GetString("rare_item_ids", null),
                        row.GetBool("scenario_only", false),
                        (PanelType)row.GetInt("panel_type", 0),
                        row.GetBool("single_only", false)
                    );
                    yield return record;
                }
            }
        }


        /// <summary>
        /// Builds a debug text with every column as name=value.
        /// </summary>
        public override string ToString()
        {
            return "QuestStageConstMaster(" +
                "area_id=" + area_id + ", " +
                "stage_id=" + stage_id + ", " +
                "difficulty=" + difficulty + ", " +
                "recommended_job=" + recommended_job + ", " +
                "target_turn=" + target_turn + ", " +
                "locking_stage_id=" + locking_stage_id + ", " +
                "multiplay_only=" + multiplay_only + ", " +
                "rare_item_ids=" + rare_item_ids + ", " +
                "scenario_only=" + scenario_only + ", " +
                "panel_type=" + panel_type + ", " +
                "single_only=" + single_only + ")";
        }
    }
}
