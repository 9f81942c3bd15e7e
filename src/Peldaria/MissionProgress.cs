/*
 * Tracks one person's progress on one mission: its ids, time limit, status and a nested progress
 * value. It can be built from arguments, from a parsed dictionary, or by reading a
 * PhotonSerializeUtil stream, and each of these paths ends in Initialize, which loads the matching
 * MissionMaster. The master record is never serialized. Serialize writes the keys the dictionary
 * constructor reads, and the stream methods write and read fields in the same fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;
using IO = System.IO;

namespace Peldaria
{
    [Serializable]
    public class MissionProgress : IDLiteBase, IPhotonSerializable
    {
        public int person_id;
        public int mission_m_id;
        public int time_limit;

        public MissionProgressStatus status;
        public MissionProgressValue value;

        /// <summary>
        /// Looked up by mission_m_id in Initialize; it is absent from both serialization formats.
        /// </summary>
        public MissionMaster MissionMaster { get; private set; }

        /// <summary>
        /// Does not call Initialize, so MissionMaster stays null until Deserialize loads it.
        /// </summary>
        public MissionProgress()
        {
        }

        public MissionProgress(int person_id, int mission_m_id, int time_limit, MissionProgressStatus status, MissionProgressValue value)
        {
            this.person_id = person_id;
            this.mission_m_id = mission_m_id;
            this.time_limit = time_limit;

            this.status = status;
            this.value = value;

            this.Initialize();
        }

        public MissionProgress(IDictionary dict)
        {
            person_id = ParseInt(GetItem(dict, "person_id"));
            mission_m_id = ParseInt(GetItem(dict, "mission_m_id"));
           
            time_limit = ParseInt(GetItem(dict, "time_limit"));

            status = (MissionProgressStatus)ParseInt(GetItem(dict, "status"));
            // value is a nested dictionary parsed by MissionProgressValue's own constructor.
            value = new MissionProgressValue((IDictionary)GetItem(dict, "value"));

            this.Initialize();
        }

        private void Initialize()
        {
            using (var missionMasterConnection = new MissionMasterConnection())
            {
                this.MissionMaster = missionMasterConnection.GetById(this.mission_m_id);
            }
        }

        public override string ToString()
        {
            return
                "MissionProgress(" +
                    "person_id=" + person_id + ", " +
                    "mission_m_id=" + mission_m_id + ", " +
                    "time_limit=" + time_limit + ", " +
                    "status=" + status + ", " +
                    "value=" + value +
                ")";
        }

        /// <summary>
        /// Keys and the int form of status match the dictionary constructor; value is serialized
        /// through its own Serialize.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                { "person_id", this.person_id },
                { "mission_m_id", this.mission_m_id },
                { "time_limit", this.time_limit },
                { "status", (int)this.status },
                { "value", this.value.Serialize() }
            };
        }

        /// <summary>
        /// Deserialize reads these fields in this exact order.
        /// </summary>
        public void Serialize(IO.MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, this.person_id);
            PhotonSerializeUtil.Write(ms, this.mission_m_id);
            PhotonSerializeUtil.Write(ms, this.time_limit);

            PhotonSerializeUtil.Write(ms, (int)this.status);
            PhotonSerializeUtil.Write(ms, this.value);
        }

        public void Deserialize(IO.MemoryStream ms)
        {
            this.person_id = PhotonSerializeUtil.ReadInt(ms);
            this.mission_m_id = PhotonSerializeUtil.ReadInt(ms);
            this.time_limit = PhotonSerializeUtil.ReadInt(ms);

            this.status = PhotonSerializeUtil.ReadEnum<MissionProgressStatus>(ms);
            this.value = PhotonSerializeUtil.ReadClass<MissionProgressValue>(ms);

            // The master record is loaded again from the mission id just read.
            this.Initialize();
        }
    }
}
