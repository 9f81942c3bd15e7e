/*
 * Records one stage's result as a stage id plus its QuestMission statuses, in dictionary and
 * binary form. Instances are built in bulk when QuestAreaResponse reads its "cleared_results"
 * list, so any change to the key names or the binary layout here also changes that response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PersonQuestStageResult : IDLiteBase, IPhotonSerializable {

        public int stage_id;
        public System.Collections.Generic.List<QuestMission> mission_status_list;

        public PersonQuestStageResult() {
        }

        /// <summary>
        /// Keeps the caller's list reference rather than a copy.
        /// </summary>
        public PersonQuestStageResult(int stage_id, System.Collections.Generic.List<QuestMission> mission_status_list) {
            this.stage_id = stage_id;
            this.mission_status_list = mission_status_list;
        }

        public PersonQuestStageResult(IDictionary dict) {
            stage_id = ParseInt(GetItem(dict, "stage_id"));
            mission_status_list = GetList(dict, "mission_status_list", o => new QuestMission((IDictionary)o));
        }

        public override string ToString() {
            // The list part uses List's own ToString, which in .NET prints the type name, not the
            // missions.
            return "PersonQuestStageResult(stage_id=" + stage_id + ", mission_status_list=" + mission_status_list + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "stage_id", stage_id },
                { "mission_status_list", SerializeList(mission_status_list) },
            };
        }

        public void Serialize(MemoryStream ms) {
            PhotonSerializeUtil.Write(ms, stage_id);
            PhotonSerializeUtil.WriteClassList(ms, mission_status_list);
        }

        public void Deserialize(MemoryStream ms) {
            stage_id = PhotonSerializeUtil.ReadInt(ms);
            // The list is read after stage_id, matching the write order; a different order would
            // misalign every following read.
            mission_status_list = PhotonSerializeUtil.ReadClassList<QuestMission>(ms);
        }

    }

}
