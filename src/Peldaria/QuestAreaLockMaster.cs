/*
 * Holds one row of the quest_area_lock_m table: the highest playable area id, texts about the next
 * area and an image value. LoadAll builds the SELECT from a fixed column list, optionally adds a
 * caller-supplied WHERE condition, and yields one instance per returned row. The three text
 * properties pass the stored strings through Localizer.Translate on each read, while image is only
 * available as the raw field.
 */
using System.Collections.Generic;

namespace Peldaria
{
    public class QuestAreaLockMaster
    {
        /// <summary>
        /// LoadAll appends " WHERE " plus a condition directly after this text, so it must end with
        /// the table name and carry no clause of its own.
        /// </summary>
        const string SELECT_STMT = "SELECT " +
                                   "max_playable_area_id, " + 
                                   "next_update_description, " + 
                                   "next_area_description, " + 
                                   "next_area_message, " + 
                                   "image " + 
                                   "FROM quest_area_lock_m";

        public int max_playable_area_id;
        public string next_update_description;
        public string next_area_description;
        public string next_area_message;
        public string image;

        public QuestAreaLockMaster(int max_playable_area_id, string next_update_description, string next_area_description, string next_area_message, string image)
        {
            this.max_playable_area_id = max_playable_area_id;
            this.next_update_description = next_update_description;
            this.next_area_description = next_area_description;
            this.next_area_message = next_area_message;
            this.image = image;
        }

        
        /// <summary>
        /// Because this is an iterator, no query runs until the result is enumerated, and
        /// enumerating it twice runs the query twice. An empty whereClause selects every row; any
        /// other text is inserted verbatim after WHERE.
        /// </summary>
        public static IEnumerable<QuestAreaLockMaster> LoadAll(SqliteDatabase db, string whereClause = "")
        {
            DataTable data = null;
            if (whereClause != string.Empty) {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            } else {
                data = db.ExecuteQuery(SELECT_STMT);
            }
            
            // A null query result yields an empty sequence instead of an error.
            if (data != null) {
                foreach (DataRow row in data.Rows) {
                    yield return new QuestAreaLockMaster(
                        row.GetInt("max_playable_area_id", 0),
                        row.GetString("next_update_description", null),
                        row.GetString("next_area_description", null),
                        row.GetString("next_area_message", null),
                        row.GetString("image", null)
                    );
                }
            }
        }
        
        public override string ToString ()
        {
            return "QuestAreaLockMaster(max_playable_area_id=" + max_playable_area_id + 
                   ", next_update_description=" + next_update_description + 
                   ", next_area_description=" + next_area_description + 
                   ", next_area_message=" + next_area_message + 
                   ", image=" + image + 
                   ")";
        }
        
        
        /// <summary>
        /// Translation happens on each access rather than at load, so the public fields keep the
        /// untranslated values.
        /// </summary>
        public string NextUpdateDescription {
            get {
                return Localizer.Translate(this.next_update_description);
            }
        }
        
        public string NextAreaDescription {
            get {
                return Localizer.Translate(this.next_area_description);
            }
        }
        
        public string NextAreaMessage {
            get {
                return Localizer.Translate(this.next_area_message);
            }
        }
    }
}
