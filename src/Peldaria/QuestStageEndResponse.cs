/*
 * Carries what the game gets back after a quest stage ends: history, job mastery bonuses,
 * incentives, achieved mission ids, first encounters, the updated person, unlock and next-area
 * data, high scores and friend results. An instance is filled in one of three ways: by the
 * field-by-field constructor, from an IDictionary through the IDLiteBase helpers, or from a binary
 * stream through Deserialize. It can be written out either as a dictionary or to a MemoryStream.
 * Each of these filling paths ends by calling Initialize, which looks up the QuestMissionMaster
 * records for achieved_mission_ids into IncentiveMissions. The binary writer and reader must walk
 * the fields in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Jalvezo.Common;


namespace Peldaria
{
    [System.Serializable]
    public class QuestStageEndResponse : IDLiteBase, IPhotonSerializable
    {
        public PersonQuestHistory history;
        public List<JobMastered> master_bonuses;
        public IncentiveMaster mission_comp_incentive;
        public IncentiveMaster area_first_clear_incentive;
        public IncentiveMaster stage_first_clear_incentive;
        public List<int> achieved_mission_ids;
        public List<OtherPerson> first_encounters;
        public int encounter_achieved_count;
        public PrivatePerson person;
        public bool stage_unlocked;
        /// <summary>
        /// Both next_* fields may be null, and the null survives the dictionary and binary round
        /// trips.
        /// </summary>
        public int? next_area;
        public int? next_difficulty;
        public int last_highscore;
        public int my_highscore;
        public List<FriendQuestStageResult> friend_result;
        public List<int> friend_person_ids;


        /// <summary>
        /// Does not call Initialize, so IncentiveMissions stays null until Deserialize fills the
        /// fields and calls it.
        /// </summary>
        public QuestStageEndResponse()
        {
        }

        public QuestStageEndResponse(
            PersonQuestHistory history,
            List<JobMastered> master_bonuses,
            IncentiveMaster mission_comp_incentive,
            IncentiveMaster area_first_clear_incentive,
            IncentiveMaster stage_first_clear_incentive,
            List<int> achieved_mission_ids,
            List<OtherPerson> first_encounters,
            int encounter_achieved_count,
            PrivatePerson person,
            bool stage_unlocked,
            int? next_area,
            int? next_difficulty,
            int last_highscore,
            int my_highscore,
            List<FriendQuestStageResult> friend_result,
            List<int> friend_person_ids
        )
        {
            this.history = history;
            this.master_bonuses = master_bonuses;
            this.mission_comp_incentive = mission_comp_incentive;
            this.area_first_clear_incentive = area_first_clear_incentive;
            this.stage_first_clear_incentive = stage_first_clear_incentive;
            this.achieved_mission_ids = achieved_mission_ids;
            this.first_encounters = first_encounters;
            this.encounter_achieved_count = encounter_achieved_count;
            this.person = person;
            this.stage_unlocked = stage_unlocked;
            this.next_area = next_area;
            this.next_difficulty = next_difficulty;
            this.last_highscore = last_highscore;
            this.my_highscore = my_highscore;
            this.friend_result = friend_result;
            this.friend_person_ids = friend_person_ids;
            // Must run after all fields are set, because Initialize reads achieved_mission_ids.
            Initialize();
        }

        public QuestStageEndResponse(IDictionary dict) : base(dict)
        {
            // history and person are always constructed from their entries. The three incentives
            // instead become null when their entry is null.
            history = new PersonQuestHistory((IDictionary)GetItem(dict, "history"));
            master_bonuses = GetList<JobMastered>(dict, "master_bonuses", o => new JobMastered((IDictionary)o));
            mission_comp_incentive = GetItem(dict, "mission_comp_incentive") == null ? null : new IncentiveMaster((IDictionary)GetItem(dict, "mission_comp_incentive"));
            area_first_clear_incentive = GetItem(dict, "area_first_clear_incentive") == null ? null : new IncentiveMaster((IDictionary)GetItem(dict, "area_first_clear_incentive"));
            stage_first_clear_incentive = GetItem(dict, "stage_first_clear_incentive") == null ? null : new IncentiveMaster((IDictionary)GetItem(dict, "stage_first_clear_incentive"));
            achieved_mission_ids = GetList<int>(dict, "achieved_mission_ids", o => ParseInt(o));
            first_encounters = GetList<OtherPerson>(dict, "first_encounters", o => new OtherPerson((IDictionary)o));
            encounter_achieved_count = ParseInt(GetItem(dict, "encounter_achieved_count"));
            person = new PrivatePerson((IDictionary)GetItem(dict, "person"));
            stage_unlocked = ParseBool(GetItem(dict, "stage_unlocked"));
            // ParseNullableInt keeps a missing next_area as null instead of turning it into 0.
            next_area = ParseNullableInt(GetItem(dict, "next_area"));
            next_difficulty = ParseNullableInt(GetItem(dict, "next_difficulty"));
            last_highscore = ParseInt(GetItem(dict, "last_highscore"));
            my_highscore = ParseInt(GetItem(dict, "my_highscore"));
            friend_result = GetList<FriendQuestStageResult>(dict, "friend_result", o => new FriendQuestStageResult((IDictionary)o));
            friend_person_ids = GetList<int>(dict, "friend_person_ids", o => ParseInt(o));
            // Called last for the same reason as in the field constructor.
            Initialize();
        }


        /// <summary>
        /// Not part of either serialized form. It is rebuilt from the mission master database each
        /// time an instance is filled.
        /// </summary>
        public List<QuestMissionMaster> IncentiveMissions { get; private set; }
        /// <summary>
        /// ToList runs the lookup to completion while the connection is still open. The using block
        /// then disposes the connection, even if the lookup throws.
        /// </summary>
        private void Initialize()
        {
            using (var db = new QuestMissionMasterConnection())
            {
                IncentiveMissions = db.GetByIds(achieved_mission_ids).ToList();
            }
        }


        /// <summary>
        /// List fields print through List's default ToString, which shows the type name, not the
        /// items.
        /// </summary>
        public override string ToString()
        {
            return "QuestStageEndResponse(" +
                "history=" + history + ", " +
                "master_bonuses=" + master_bonuses + ", " +
                "mission_comp_incentive=" + mission_comp_incentive + ", " +
                "area_first_clear_incentive=" + area_first_clear_incentive + ", " +
                "stage_first_clear_incentive=" + stage_first_clear_incentive + ", " +
                "achieved_mission_ids=" + achieved_mission_ids + ", " +
                "first_encounters=" + first_encounters + ", " +
                "encounter_achieved_count=" + encounter_achieved_count + ", " +
                "person=" + person + ", " +
                "stage_unlocked=" + stage_unlocked + ", " +
                "next_area=" + next_area + ", " +
                "next_difficulty=" + next_difficulty + ", " +
                "last_highscore=" + last_highscore + ", " +
                "my_highscore=" + my_highscore + ", " +
                "friend_result=" + friend_result + ", " +
                "friend_person_ids=" + friend_person_ids + ")";
        }

        /// <summary>
        /// The keys match the ones the dictionary constructor reads, so the output can be parsed
        /// back. history and person are serialized without a null check, while a null incentive is
        /// written as a null entry.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            var dict = new Dictionary<string, object>
            {
                { "history", history.Serialize() },
                { "master_bonuses", SerializeList<JobMastered>(master_bonuses) },
                { "mission_comp_incentive", mission_comp_incentive == null ? null : mission_comp_incentive.Serialize() },
                { "area_first_clear_incentive", area_first_clear_incentive == null ? null : area_first_clear_incentive.Serialize() },
                { "stage_first_clear_incentive", stage_first_clear_incentive == null ? null : stage_first_clear_incentive.Serialize() },
                { "achieved_mission_ids", achieved_mission_ids },
                { "first_encounters", SerializeList<OtherPerson>(first_encounters) },
                { "encounter_achieved_count", encounter_achieved_count },
                { "person", person.Serialize() },
                { "stage_unlocked", stage_unlocked },
                { "next_area", next_area },
                { "next_difficulty", next_difficulty },
                { "last_highscore", last_highscore },
                { "my_highscore", my_highscore },
                { "friend_result", SerializeList<FriendQuestStageResult>(friend_result) },
                { "friend_person_ids", friend_person_ids },
            };
            return dict;
        }

        /// <summary>
        /// The write order here is the binary format itself. Deserialize reads in exactly this
        /// sequence, so adding or reordering a field means changing both methods together.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, history);
            PhotonSerializeUtil.WriteClassList(ms, master_bonuses);
            PhotonSerializeUtil.Write(ms, mission_comp_incentive);
            PhotonSerializeUtil.Write(ms, area_first_clear_incentive);
            PhotonSerializeUtil.Write(ms, stage_first_clear_incentive);
            PhotonSerializeUtil.WriteValueList(ms, achieved_mission_ids);
            PhotonSerializeUtil.WriteClassList(ms, first_encounters);
            PhotonSerializeUtil.Write(ms, encounter_achieved_count);
            PhotonSerializeUtil.Write(ms, person);
            PhotonSerializeUtil.Write(ms, stage_unlocked);
            PhotonSerializeUtil.Write(ms, next_area);
            PhotonSerializeUtil.Write(ms, next_difficulty);
            PhotonSerializeUtil.Write(ms, last_highscore);
            PhotonSerializeUtil.Write(ms, my_highscore);
            PhotonSerializeUtil.WriteClassList(ms, friend_result);
            PhotonSerializeUtil.WriteValueList(ms, friend_person_ids);
        }

        /// <summary>
        /// Reads fields in the same order Serialize(MemoryStream) wrote them, then rebuilds
        /// IncentiveMissions from the restored mission ids.
        /// </summary>
        public void Deserialize(MemoryStream ms)
        {
            history = PhotonSerializeUtil.ReadClass<PersonQuestHistory>(ms);
            master_bonuses = PhotonSerializeUtil.ReadClassList<JobMastered>(ms);
            mission_comp_incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            area_first_clear_incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            stage_first_clear_incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            achieved_mission_ids = PhotonSerializeUtil.ReadValueList<int>(ms);
            first_encounters = PhotonSerializeUtil.ReadClassList<OtherPerson>(ms);
            encounter_achieved_count = PhotonSerializeUtil.ReadInt(ms);
            person = PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
            stage_unlocked = PhotonSerializeUtil.ReadBool(ms);
            next_area = PhotonSerializeUtil.ReadNullable<int>(ms);
            next_difficulty = PhotonSerializeUtil.ReadNullable<int>(ms);
            last_highscore = PhotonSerializeUtil.ReadInt(ms);
            my_highscore = PhotonSerializeUtil.ReadInt(ms);
            friend_result = PhotonSerializeUtil.ReadClassList<FriendQuestStageResult>(ms);
            friend_person_ids = PhotonSerializeUtil.ReadValueList<int>(ms);
            Initialize();
        }
    }
}
