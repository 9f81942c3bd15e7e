/*
 * Gathers the state of a quest area into one response: cleared stage results, unlocked stage
 * masters, per-difficulty progress, a present count and a list of HomeInformationMaster entries.
 * The dictionary form uses one key per field. The binary form writes the four lists and the int in
 * a fixed order with no names, so Deserialize must follow that order exactly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class QuestAreaResponse : IDLiteBase, IPhotonSerializable {

        public System.Collections.Generic.List<PersonQuestStageResult> cleared_results;
        public System.Collections.Generic.List<QuestStageMaster> unlocked_stages;
        public System.Collections.Generic.List<QuestAreaProgress> difficulty_progresses;
        /// <summary>
        /// The only scalar among list fields. In the stream it sits between difficulty_progresses
        /// and informations.
        /// </summary>
        public int present_count;
        public System.Collections.Generic.List<HomeInformationMaster> informations;

        public QuestAreaResponse() {
        }

        public QuestAreaResponse(System.Collections.Generic.List<PersonQuestStageResult> cleared_results, System.Collections.Generic.List<QuestStageMaster> unlocked_stages, System.Collections.Generic.List<QuestAreaProgress> difficulty_progresses, int present_count, System.Collections.Generic.List<HomeInformationMaster> informations) {
            this.cleared_results = cleared_results;
            this.unlocked_stages = unlocked_stages;
            this.difficulty_progresses = difficulty_progresses;
            this.present_count = present_count;
            this.informations = informations;
        }

        public QuestAreaResponse(IDictionary dict) : base(dict) {
            // Each list key is mapped to its element type's IDictionary constructor; present_count
            // is parsed as an int.
            cleared_results = GetList(dict, "cleared_results", o => new PersonQuestStageResult((IDictionary)o));
            unlocked_stages = GetList(dict, "unlocked_stages", o => new QuestStageMaster((IDictionary)o));
            difficulty_progresses = GetList(dict, "difficulty_progresses", o => new QuestAreaProgress((IDictionary)o));
            present_count = ParseInt(GetItem(dict, "present_count"));
            informations = GetList(dict, "informations", o => new HomeInformationMaster((IDictionary)o));
        }

        public override string ToString() {
            return "QuestAreaResponse(cleared_results=" + cleared_results + ", unlocked_stages=" + unlocked_stages + ", difficulty_progresses=" + difficulty_progresses + ", present_count=" + present_count + ", informations=" + informations + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "cleared_results", SerializeList(cleared_results) },
                { "unlocked_stages", SerializeList(unlocked_stages) },
                { "difficulty_progresses", SerializeList(difficulty_progresses) },
                { "present_count", present_count },
                { "informations", SerializeList(informations) },
            };
        }

        /// <summary>
        /// The order is cleared_results, unlocked_stages, difficulty_progresses, present_count,
        /// informations. Moving present_count, or any list, on one side only would cause the next
        /// read to take bytes meant for a different field.
        /// </summary>
        public void Serialize(MemoryStream ms) {
            PhotonSerializeUtil.WriteClassList(ms, cleared_results);
            PhotonSerializeUtil.WriteClassList(ms, unlocked_stages);
            PhotonSerializeUtil.WriteClassList(ms, difficulty_progresses);
            PhotonSerializeUtil.Write(ms, present_count);
            PhotonSerializeUtil.WriteClassList(ms, informations);
        }

        public void Deserialize(MemoryStream ms) {
            cleared_results = PhotonSerializeUtil.ReadClassList<PersonQuestStageResult>(ms);
            unlocked_stages = PhotonSerializeUtil.ReadClassList<QuestStageMaster>(ms);
            difficulty_progresses = PhotonSerializeUtil.ReadClassList<QuestAreaProgress>(ms);
            // present_count is read after the third list and before informations, as it was
            // written.
            present_count = PhotonSerializeUtil.ReadInt(ms);
            informations = PhotonSerializeUtil.ReadClassList<HomeInformationMaster>(ms);
        }

    }

}
