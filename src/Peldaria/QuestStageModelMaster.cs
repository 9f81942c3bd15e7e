/*
 * Holds one row of quest_stage_model_m, with the assets and texts of a stage keyed by area_id and
 * id: ground model, UI texture, music, ambient sound, name, cleared image and cleared message.
 * LoadAll follows the same query-and-yield pattern as the other master tables. Name and
 * ClearedMessage pass the stored keys through Localizer.Translate on every read. HasClearImage
 * treats the literal "none" as meaning no image.
 */
using System.Collections.Generic;

namespace Peldaria
{
    public class QuestStageModelMaster
    {
        public int area_id;
        public int id;
        public string ground_model;
        public string ui_texture;
        public string normal_bgm;
        public string boss_bgm;
        public string ambient_sound;
        public string name;
        public string cleared_image;
        public string cleared_message;
        /// <summary>
        /// Marker stored in cleared_image for a stage that has no cleared image.
        /// </summary>
        private const string ClearedImageEmptyString = "none";

        public QuestStageModelMaster(int area_id, int id, string ground_model, string ui_texture, string normal_bgm, string boss_bgm, string ambient_sound, string name, string cleared_image, string cleared_message)
        {
            this.area_id = area_id;
            this.id = id;
            this.ground_model = ground_model;
            this.ui_texture = ui_texture;
            this.normal_bgm = normal_bgm;
            this.boss_bgm = boss_bgm;
            this.ambient_sound = ambient_sound;
            this.name = name;
            this.cleared_image = cleared_image;
            this.cleared_message = cleared_message;
        }


        /// <summary>
        /// Only an exact "none" counts as no image. For example, a null cleared_image (the loader's
        /// default for a missing column) gives true.
        /// </summary>
        public bool HasClearImage { get { return cleared_image != ClearedImageEmptyString; } }


        private const string SELECT_STMT = "SELECT area_id, id, ground_model, ui_texture, normal_bgm, boss_bgm, ambient_sound, name, cleared_image, cleared_message FROM quest_stage_model_m";
        /// <summary>
        /// whereClause goes in as raw SQL after " WHERE ". Rows are read only when the sequence is
        /// enumerated, and again on each new enumeration.
        /// </summary>
        public static IEnumerable<QuestStageModelMaster> LoadAll(SqliteDatabase db, string whereClause = "")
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
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    // Missing columns become 0 or null through the GetInt and GetString defaults.
                    var record = new QuestStageModelMaster(
                        row.GetInt("area_id", 0),
                        row.GetInt("id", 0),
                        row.GetString("ground_model", null),
                        row.GetString("ui_texture", null),
                        row.GetString("normal_bgm", null),
                        row.GetString("boss_bgm", null),
                        row.GetString("ambient_sound", null),
                        row.GetString("name", null),
                        row.GetString("cleared_image", null),
                        row.GetString("cleared_message", null)
                    );
                    yield return record;
                }
            }
        }


        public override string ToString()
        {
            return "QuestStageModelMaster(" +
                "area_id=" + area_id + ", " +
                "id=" + id + ", " +
                "ground_model=" + ground_model + ", " +
                "ui_texture=" + ui_texture + ", " +
                "normal_bgm=" + normal_bgm + ", " +
                "boss_bgm=" + boss_bgm + ", " +
                "ambient_sound=" + ambient_sound + ", " +
                "name=" + name + ", " +
                "cleared_image=" + cleared_image + ", " +
                "cleared_message=" + cleared_message + ")";
        }

        /// <summary>
        /// Nothing is cached here, so each read calls Localizer.Translate again with the raw name
        /// key.
        /// </summary>
        public string Name { get { return Localizer.Translate(name); } }
        public string ClearedMessage { get { return Localizer.Translate(cleared_message); } }
    }
}
