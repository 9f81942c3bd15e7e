/*
 * Holds the data needed to start one quest stage: the stage keys, enemy groups, drop lists,
 * mission ids and statuses, experience, mission reward and the initial boost objects. An instance
 * is filled in one of three ways: from explicit values, from a parsed response dictionary, or by
 * reading a MemoryStream in Deserialize. It can be written back out either as a key/value
 * dictionary or as a keyless binary stream, and each output format matches its input format field
 * for field. Name and Missions are not stored with the rest; they are looked up from master
 * connections the first time they are read and then cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Jalvezo.Common;


namespace Peldaria
{
    /*!
     * @brief クエストステージ開始基本情報
     */
    [Serializable]
    public class QuestStageStartInfo : IDLiteBase, IPhotonSerializable
    {
        /// <summary>
        /// area_id and stage_id together form the key that Name uses for its stage lookup.
        /// difficulty travels as an int in the dictionary form and is cast back to DifficultyCode
        /// when read.
        /// </summary>
        public int area_id;
        public int stage_id;
        public DifficultyCode difficulty;
        // QuestStartResponseで必要なクライアント側のQuestEnemy作成に使用するリスト
        // (アセットバンドルが無いと演出を再生できないため、エネミー（外見）のIDをここで返している)
        public List<QuestEnemyGroupMaster> enemy_group_list;
        // リザルトで表示する敵のドロップリスト
        public List<QuestEnemyDrop> enemy_drop;
        // リザルトで表示するステージ自体のドロップリスト
        public string stage_drop;
        // クリアミッションのIDリスト
        public List<int> mission_id_list;
        // クリアミッションリザルトのステータス
        public List<QuestMission> last_mission_statuses;
        // 人物経験値
        public int person_exp;
        // ミッション報酬獲得
        public IncentiveMaster mission_comp_incentive;
        // ボス演出
        public bool boss_name_animation;
        // クエスト開始時に初期配置されるボーナスオブジェクト
        public List<QuestBoost> boost;
        
        /// <summary>
        /// Caches filled on the first read of Name and Missions. They are not part of either
        /// serialized form, so a copy rebuilt from a dictionary or a stream looks them up again.
        /// </summary>
        private string name;
        private List<QuestMissionMaster> missions;

        public QuestStageStartInfo()
        {
        }

        /// <summary>
        /// Assigns the given references directly, so the lists are shared with the caller and are
        /// not copied.
        /// </summary>
        public QuestStageStartInfo(int area_id, int stage_id, DifficultyCode difficulty,
                                   List<QuestEnemyGroupMaster> enemy_group_list,
                                   List<QuestEnemyDrop> enemy_drop,
                                   string stage_drop,
                                   List<int> mission_id_list,
                                   List<QuestMission> last_mission_statuses,
                                   int person_exp,
                                   IncentiveMaster mission_comp_incentive,
                                   bool boss_name_animation,
                                   List<QuestBoost> boost)
        {
            this.area_id = area_id;
            this.stage_id = stage_id;
            this.difficulty = difficulty;

            this.enemy_group_list = enemy_group_list;
            this.enemy_drop = enemy_drop;
            this.stage_drop = stage_drop;
            this.mission_id_list = mission_id_list;
            this.last_mission_statuses = last_mission_statuses;
            this.person_exp = person_exp;
            this.mission_comp_incentive = mission_comp_incentive;
            this.boss_name_animation = boss_name_animation;
            this.boost = boost;
        }
        
        /// <summary>
        /// Reads each key from a parsed response. Nested objects arrive as IDictionary values and
        /// go to each element type's own dictionary constructor, while mission_id_list elements go
        /// through ParseInt.
        /// </summary>
        public QuestStageStartInfo(IDictionary dict)
        {
            area_id = ParseInt(GetItem(dict, "area_id"));
            stage_id = ParseInt(GetItem(dict, "stage_id"));
            difficulty = (DifficultyCode) ParseInt(GetItem(dict, "difficulty"));
            
            // List<enemy_group_list>
            enemy_group_list = GetList(dict, "enemy_group_list", o => new QuestEnemyGroupMaster((IDictionary) o));
            
            // List<enemy_drop>
            enemy_drop = GetList(dict, "enemy_drop", o => new QuestEnemyDrop((IDictionary) o));
            
            stage_drop = ParseString(GetItem(dict, "stage_drop"));
            
            // List<mission_id_list>
            mission_id_list = GetList(dict, "mission_id_list", o => ParseInt(o));
            
            // List<last_mission_statuses>
            last_mission_statuses = GetList(dict, "last_mission_statuses", o => new QuestMission((IDictionary) o));
            
            person_exp = ParseInt(GetItem(dict, "person_exp"));
            // The value is cast straight to IDictionary and passed to IncentiveMaster without a
            // null check here.
            mission_comp_incentive = new IncentiveMaster((IDictionary) GetItem(dict, "mission_comp_incentive"));
            boss_name_animation = ParseBool(GetItem(dict, "boss_name_animation"));
            
            // List<boost>
            boost = GetList(dict, "boost", o => new QuestBoost((IDictionary) o));
        }

        /// <summary>
        /// On the first read, looks up the stage master by area_id and stage_id and keeps its name.
        /// If the lookup gives a null name, the field stays null and the next read repeats the
        /// lookup.
        /// </summary>
        public string Name
        {
            get
            {
                if (name == null)
                {
                    using (var connection = new QuestStageModelMasterConnection())
                    {
                        name = connection.GetByIds(area_id, stage_id).Name;
                    }
                }
                
                return name;
            }
        }

        /// <summary>
        /// Resolves mission_id_list against the mission master once and copies the result into a
        /// new list, which every later read returns.
        /// </summary>
        public List<QuestMissionMaster> Missions
        {
            get
            {
                if (missions == null)
                {
                    using (var connection = new QuestMissionMasterConnection())
                    {
                        missions = new List<QuestMissionMaster>(connection.GetByIds(mission_id_list));
                    }
                }

                return missions;
            }
        }
        
        /// <summary>
        /// List fields print through List&lt;T&gt;.ToString, which gives the type name rather than
        /// the items.
        /// </summary>
        public override string ToString()
        {
            return "QuestStageStartInfo(area_id=" + area_id + ", stage_id=" + stage_id + ", difficulty=" + difficulty + ", enemy_group_list=" + enemy_group_list + ", enemy_drop=" + enemy_drop + ", stage_drop=" + stage_drop + ", mission_id_list=" + mission_id_list + ", last_mission_statuses=" + last_mission_statuses + ", person_exp=" + person_exp + ", mission_comp_incentive=" + mission_comp_incentive + ", boss_name_animation=" + boss_name_animation + ", boost=" + boost + ")";
        }
        
        /// <summary>
        /// Uses the same keys the dictionary constructor reads. mission_id_list goes in as the
        /// plain int list, and object lists go through SerializeList. mission_comp_incentive must
        /// be non-null, because its Serialize is called on it directly.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"area_id", area_id},
                {"stage_id", stage_id},
                {"difficulty", (int) difficulty},
                {"enemy_group_list", SerializeList(enemy_group_list)},
                {"enemy_drop", SerializeList(enemy_drop)},
                {"stage_drop", stage_drop},
                {"mission_id_list", mission_id_list},
                {"last_mission_statuses", SerializeList(last_mission_statuses)},
                {"person_exp", person_exp},
                {"mission_comp_incentive", mission_comp_incentive.Serialize()},
                {"boss_name_animation", boss_name_animation},
                {"boost", SerializeList(boost)},
            };
        }
        
        //--------------------------------------------------------------------------------
        // 【codegen】
        public void Serialize(MemoryStream ms)
        {
            // This field order is the binary layout. The stream carries no keys, so Deserialize
            // must read the same fields in this exact order.
            PhotonSerializeUtil.Write(ms, area_id);
            PhotonSerializeUtil.Write(ms, stage_id);
            PhotonSerializeUtil.Write(ms, difficulty);
            PhotonSerializeUtil.WriteClassList(ms, enemy_group_list);
            PhotonSerializeUtil.WriteClassList(ms, enemy_drop);
            PhotonSerializeUtil.Write(ms, stage_drop);
            PhotonSerializeUtil.WriteValueList(ms, mission_id_list);
            PhotonSerializeUtil.WriteClassList(ms, last_mission_statuses);
            PhotonSerializeUtil.Write(ms, person_exp);
            PhotonSerializeUtil.Write(ms, mission_comp_incentive);
            PhotonSerializeUtil.Write(ms, boss_name_animation);
            PhotonSerializeUtil.WriteClassList(ms, boost);
        }
        public void Deserialize(MemoryStream ms)
        {
            // Reads the fields in the order Serialize writes them. Moving any one line shifts
            // every later field onto the wrong bytes.
            area_id = PhotonSerializeUtil.ReadInt(ms);
            stage_id = PhotonSerializeUtil.ReadInt(ms);
            difficulty = PhotonSerializeUtil.ReadEnum<DifficultyCode>(ms);
            enemy_group_list = PhotonSerializeUtil.ReadClassList<QuestEnemyGroupMaster>(ms);
            enemy_drop = PhotonSerializeUtil.ReadClassList<QuestEnemyDrop>(ms);
            stage_drop = PhotonSerializeUtil.ReadString(ms);
            mission_id_list = PhotonSerializeUtil.ReadValueList<int>(ms);
            last_mission_statuses = PhotonSerializeUtil.ReadClassList<QuestMission>(ms);
            person_exp = PhotonSerializeUtil.ReadInt(ms);
            mission_comp_incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            boss_name_animation = PhotonSerializeUtil.ReadBool(ms);
            boost = PhotonSerializeUtil.ReadClassList<QuestBoost>(ms);
        }
    }
}
