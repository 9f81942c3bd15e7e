/*
 * Holds five integer fields for one party member and converts them between a dictionary and a
 * binary stream. MultiQuestStage keeps a list of these as its party, writing each one through this
 * class's stream methods.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MultiQuestCharacter : IDLiteBase, IPhotonSerializable
    {

        public int person_id;
        public int character_m_id;
        public int job_m_id;
        public int luck;
        public int accessory_m_id;

        public MultiQuestCharacter() { }
        public MultiQuestCharacter(
            int person_id,
            int character_m_id,
            int job_m_id,
            int luck,
            int accessory_m_id)
        {
            this.person_id = person_id;
            this.character_m_id = character_m_id;
            this.job_m_id = job_m_id;
            this.luck = luck;
            this.accessory_m_id = accessory_m_id;
        }
        /// <summary>
        /// Each key is parsed with ParseInt. No field is optional or nullable here, unlike
        /// master_person_id in MultiQuestStage.
        /// </summary>
        public MultiQuestCharacter(IDictionary dict)
        {
            person_id = ParseInt(GetItem(dict, "person_id"));
            character_m_id = ParseInt(GetItem(dict, "character_m_id"));
            job_m_id = ParseInt(GetItem(dict, "job_m_id"));
            luck = ParseInt(GetItem(dict, "luck"));
            accessory_m_id = ParseInt(GetItem(dict, "accessory_m_id"));
        }

        public override string ToString()
        {
            return "MultiQuestCharacter(" +
                "person_id=" + person_id +
                ", character_m_id=" + character_m_id +
                ", job_m_id=" + job_m_id +
                ", luck=" + luck +
                ", accessory_m_id=" + accessory_m_id +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "person_id", person_id },
                { "character_m_id", character_m_id },
                { "job_m_id", job_m_id },
                { "luck", luck },
                { "accessory_m_id", accessory_m_id },
            };
        }

        /// <summary>
        /// Five ints are written in declaration order. Because every field has the same type, a
        /// reordering here or in Deserialize(MemoryStream) would not throw. It would quietly put
        /// values into the wrong fields.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, person_id);
            PhotonSerializeUtil.Write(ms, character_m_id);
            PhotonSerializeUtil.Write(ms, job_m_id);
            PhotonSerializeUtil.Write(ms, luck);
            PhotonSerializeUtil.Write(ms, accessory_m_id);
        }
        /// <summary>
        /// This must read in the exact order Serialize(MemoryStream) writes, person_id first and
        /// accessory_m_id last.
        /// </summary>
        public void Deserialize(MemoryStream ms)
        {
            person_id = PhotonSerializeUtil.ReadInt(ms);
            character_m_id = PhotonSerializeUtil.ReadInt(ms);
            job_m_id = PhotonSerializeUtil.ReadInt(ms);
            luck = PhotonSerializeUtil.ReadInt(ms);
            accessory_m_id = PhotonSerializeUtil.ReadInt(ms);
        }
    }
}
