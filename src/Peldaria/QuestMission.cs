/*
 * Records whether one quest mission has been cleared, keyed by its mission master id, and resolves
 * that id to a QuestMissionMaster through Initialize whenever it is built from arguments, a
 * dictionary or a stream. The parameterless constructor leaves Master null until Deserialize runs.
 * Serialize writes the same two keys the dictionary constructor reads.
 */
using System;
using System.Collections.Generic;

using Peldaria;
using Jalvezo.Common;

namespace Peldaria
{
    using System.Collections;
    using System.IO;

    [Serializable]
    public class QuestMission : IDLiteBase, IPhotonSerializable
    {
        public int quest_mission_m_id;
        public bool cleared;

        public QuestMission()
        {
        }

        public QuestMission(int quest_mission_m_id, bool cleared)
        {
            this.quest_mission_m_id = quest_mission_m_id;
            this.cleared = cleared;

            this.Initialize();
        }

        public QuestMission(IDictionary dict)
        {
            this.quest_mission_m_id = this.ParseInt(GetItem(dict, "quest_mission_m_id"));
            this.cleared = this.ParseBool(GetItem(dict, "cleared"));

            this.Initialize();
        }

        public QuestMissionMaster Master { get; private set; }

        private void Initialize()
        {
            using (var cnn = new QuestMissionMasterConnection())
            {
                // The connection is opened and disposed for this one lookup.
                this.Master = cnn.GetById(this.quest_mission_m_id);
            }
        }

        public override string ToString()
        {
            return "QuestMission("
                + "quest_mission_m_id=" + this.quest_mission_m_id
                + ", cleared=" + this.cleared
                + ")";
        }

        #region SERIALIZATION

        public override Dictionary<string, object> Serialize()
        {
            var dic = new Dictionary<string, object>();

            dic.Add("quest_mission_m_id", this.quest_mission_m_id);
            dic.Add("cleared", this.cleared);

            return dic;
        }

        /// <summary>
        /// Order must match Deserialize: the id first, then the cleared flag.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, this.quest_mission_m_id);
            PhotonSerializeUtil.Write(ms, this.cleared);
        }

        public void Deserialize(MemoryStream ms)
        {
            this.quest_mission_m_id = PhotonSerializeUtil.ReadInt(ms);
            this.cleared = PhotonSerializeUtil.ReadBool(ms);

            this.Initialize();
        }

        #endregion
    }
}
