/*
 * Pairs a PassiveCharacterEffect enum with an int value. The enum is carried as its int value in
 * both the dictionary and the stream, and is turned back into the enum when read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class QuestBoost : IDLiteBase, IPhotonSerializable {

        public PassiveCharacterEffect boost_type;
        public int boost_value;

        public QuestBoost() {
        }

        public QuestBoost(PassiveCharacterEffect boost_type, int boost_value) {
            this.boost_type = boost_type;
            this.boost_value = boost_value;
        }

        public QuestBoost(IDictionary dict) {
            // Casting an int to an enum in C# does not check the value, so any int under
            // "boost_type" is accepted, even one with no matching named member.
            boost_type = (PassiveCharacterEffect)ParseInt(GetItem(dict, "boost_type"));
            boost_value = ParseInt(GetItem(dict, "boost_value"));
        }

        public override string ToString() {
            return "QuestBoost(boost_type=" + boost_type + ", boost_value=" + boost_value + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "boost_type", (int)boost_type },
                { "boost_value", boost_value },
            };
        }

        public void Serialize(MemoryStream ms) {
            // The enum is written as an int here and read back by ReadEnum, so the two must agree
            // on width.
            PhotonSerializeUtil.Write(ms, (int)boost_type);
            PhotonSerializeUtil.Write(ms, boost_value);
        }

        public void Deserialize(MemoryStream ms) {
            // Reads the enum first and the value second, the same order used to write them.
            boost_type = PhotonSerializeUtil.ReadEnum<PassiveCharacterEffect>(ms);
            boost_value = PhotonSerializeUtil.ReadInt(ms);
        }

    }

}
