/*
 * Carries a person id together with that person's QuestMission statuses, in three forms: fields
 * set directly, a dictionary read by the IDictionary constructor and written by Serialize(), and a
 * binary stream written by Serialize(MemoryStream) and read by Deserialize. The stream holds no
 * field names, so both binary methods must handle person_id first and the list second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PersonQuestStageMission : IDLiteBase, IPhotonSerializable {

        public int person_id;
        public System.Collections.Generic.List<QuestMission> mission_status_list;

        public PersonQuestStageMission() {
        }

        public PersonQuestStageMission(int person_id, System.Collections.Generic.List<QuestMission> mission_status_list) {
            this.person_id = person_id;
            // Only the reference is stored, so later edits to the caller's list show up in this
            // object as well.
            this.mission_status_list = mission_status_list;
        }

        public PersonQuestStageMission(IDictionary dict) {
            person_id = ParseInt(GetItem(dict, "person_id"));
            // Every element under "mission_status_list" is cast to IDictionary and passed to
            // QuestMission's own constructor, so a non-dictionary element throws
            // InvalidCastException.
            mission_status_list = GetList(dict, "mission_status_list", o => new QuestMission((IDictionary)o));
        }

        public override string ToString() {
            return "PersonQuestStageMission(person_id=" + person_id + ", mission_status_list=" + mission_status_list + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "person_id", person_id },
                { "mission_status_list", SerializeList(mission_status_list) },
            };
        }

        public void Serialize(MemoryStream ms) {
            PhotonSerializeUtil.Write(ms, person_id);
            PhotonSerializeUtil.WriteClassList(ms, mission_status_list);
        }

        public void Deserialize(MemoryStream ms) {
            person_id = PhotonSerializeUtil.ReadInt(ms);
            mission_status_list = PhotonSerializeUtil.ReadClassList<QuestMission>(ms);
        }

    }

}
