/*
 * Describes one quest stage: its id, area, difficulty, mission ids, person experience,
 * mission-completion incentive and an optional boss_name_animation flag. As with the response
 * types, an instance is filled from fields, from a dictionary or from a binary stream. Each of
 * those paths calls Initialize, which loads the stage's QuestMissionMaster records. Initialize
 * also copies the lock stage and the multi-only and single-only flags from the
 * QuestStageConstMaster row matched by area, id and difficulty. The display name is fetched lazily
 * from QuestStageModelMaster the first time Name is read.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Jalvezo.Common;


namespace Peldaria
{
    [System.Serializable]
    public class QuestStageMaster : IDLiteBase, IPhotonSerializable
    {
        public int id;
        public int area_id;
        public DifficultyCode difficulty;
        public List<int> mission_id_list;
        public int person_exp;
        public IncentiveMaster mission_comp_incentive;
        public bool? boss_name_animation;


        public QuestStageMaster()
        {
        }

        public QuestStageMaster(
            int id,
            int area_id,
            DifficultyCode difficulty,
            List<int> mission_id_list,
            int person_exp,
            IncentiveMaster mission_comp_incentive,
            bool? boss_name_animation
        )
        {
            this.id = id;
            this.area_id = area_id;
            this.difficulty = difficulty;
            this.mission_id_list = mission_id_list;
            this.person_exp = person_exp;
            this.mission_comp_incentive = mission_comp_incentive;
            this.boss_name_animation = boss_name_animation;
            Initialize();
        }

        public QuestStageMaster(IDictionary dict)
        {
            id = ParseInt(GetItem(dict, "id"));
            area_id = ParseInt(GetItem(dict, "area_id"));
            difficulty = (DifficultyCode)ParseInt(GetItem(dict, "difficulty"));
            mission_id_list = GetList<int>(dict, "mission_id_list", o => ParseInt(o));
            person_exp = ParseInt(GetItem(dict, "person_exp"));
            // mission_comp_incentive is always built from its entry, with no null check as the
            // response types have.
            mission_comp_incentive = new IncentiveMaster((IDictionary)GetItem(dict, "mission_comp_incentive"));
            boss_name_animation = ParseNullableBool(GetItem(dict, "boss_name_animation"));
            Initialize();
        }


        /// <summary>
        /// Caches the stage name. It is null until Name is first read.
        /// </summary>
        private string name;
        public string Name
        {
            get
            {
                // The lookup is keyed by (area_id, id), with no difficulty.
                // QuestStageModelMaster.Name is already passed through Localizer, so the
                // translation from the first read is kept for the life of this instance.
                if (name == null)
                {
                    using (var db = new QuestStageModelMasterConnection())
                    {
                        name = db.GetByIds(area_id, id).Name;
                    }
                }
                return name;
            }
        }

        public List<QuestMissionMaster> missions { get; private set; }

        public int LockingStageId { get; private set; }
        public bool IsMultiOnly { get; private set; }
        public bool IsSingleOnly { get; private set; }
        /// <summary>
        /// Requires id, area_id, difficulty and mission_id_list to be set before it runs. The
        /// values it fills are not written by either Serialize, so every filling path must call it
        /// again.
        /// </summary>
        private void Initialize()
        {
            using (var db = new QuestMissionMasterConnection())
            {
                missions = db.GetByIds(mission_id_list).ToList();
            }
            using (var db = new QuestStageConstMasterConnection())
            {
                // Unlike the model lookup for Name, this row is matched on difficulty as well as
                // area and stage.
                var m = db.GetByGeo(area_id, id, difficulty);
                LockingStageId = m.locking_stage_id;
                IsMultiOnly = m.multiplay_only;
                IsSingleOnly = m.single_only;
            }
        }


        public override string ToString()
        {
            return "QuestStageMaster(" +
                "id=" + id + ", " +
                "area_id=" + area_id + ", " +
                "difficulty=" + difficulty + ", " +
                "mission_id_list=" + mission_id_list + ", " +
                "person_exp=" + person_exp + ", " +
                "mission_comp_incentive=" + mission_comp_incentive + ", " +
                "boss_name_animation=" + boss_name_animation + ")";
        }

        /// <summary>
        /// difficulty is stored as its int value, which is what the dictionary constructor casts
        /// back.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            var dict = new Dictionary<string, object>
            {
                { "id", id },
                { "area_id", area_id },
                { "difficulty", (int)difficulty },
                { "mission_id_list", mission_id_list },
                { "person_exp", person_exp },
                { "mission_comp_incentive", mission_comp_incentive.Serialize() },
                { "boss_name_animation", boss_name_animation },
            };
            return dict;
        }

        /// <summary>
        /// The field order must match Deserialize. The enum is written as an int and read back with
        /// ReadEnum.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, id);
            PhotonSerializeUtil.Write(ms, area_id);
            PhotonSerializeUtil.Write(ms, (int)difficulty);
            PhotonSerializeUtil.WriteValueList(ms, mission_id_list);
            PhotonSerializeUtil.Write(ms, person_exp);
            PhotonSerializeUtil.Write(ms, mission_comp_incentive);
            PhotonSerializeUtil.Write(ms, boss_name_animation);
        }

        public void Deserialize(MemoryStream ms)
        {
            id = PhotonSerializeUtil.ReadInt(ms);
            area_id = PhotonSerializeUtil.ReadInt(ms);
            difficulty = PhotonSerializeUtil.ReadEnum<DifficultyCode>(ms);
            mission_id_list = PhotonSerializeUtil.ReadValueList<int>(ms);
            person_exp = PhotonSerializeUtil.ReadInt(ms);
            mission_comp_incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            // Runs after every field is read, so missions and the lock flags match the restored
            // ids.
            boss_name_animation = PhotonSerializeUtil.ReadNullable<bool>(ms);
            Initialize();
        }
    }
}
