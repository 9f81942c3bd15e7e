/*
 * Pairs a person id with a highscore and converts them to and from a dictionary (keys "person_id"
 * and "highscore") and a binary stream. The binary form is simply two ints with no names, so
 * reading depends entirely on position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PersonQuestStageRanking : IDLiteBase, IPhotonSerializable {

        public int person_id;
        public int highscore;

        public PersonQuestStageRanking() {
        }

        public PersonQuestStageRanking(int person_id, int highscore) {
            this.person_id = person_id;
            this.highscore = highscore;
        }

        public PersonQuestStageRanking(IDictionary dict) {
            person_id = ParseInt(GetItem(dict, "person_id"));
            highscore = ParseInt(GetItem(dict, "highscore"));
        }

        public override string ToString() {
            return "PersonQuestStageRanking(person_id=" + person_id + ", highscore=" + highscore + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "person_id", person_id },
                { "highscore", highscore },
            };
        }

        public void Serialize(MemoryStream ms) {
            PhotonSerializeUtil.Write(ms, person_id);
            PhotonSerializeUtil.Write(ms, highscore);
        }

        /// <summary>
        /// Reads the ints in the order Serialize(MemoryStream) wrote them. Swapping either side
        /// would silently exchange person_id and highscore, because both are ints and nothing would
        /// fail.
        /// </summary>
        public void Deserialize(MemoryStream ms) {
            person_id = PhotonSerializeUtil.ReadInt(ms);
            highscore = PhotonSerializeUtil.ReadInt(ms);
        }

    }

}
