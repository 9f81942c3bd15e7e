/*
 * Combines a QuestStageStartInfo with a list of PersonQuestStageMission and converts both to and
 * from a dictionary and a binary stream. start_info is handled with no null check, while the list
 * goes through the list helpers.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MultiQuestStageStartResponse : IDLiteBase, IPhotonSerializable
    {

        public QuestStageStartInfo start_info;
        public List<PersonQuestStageMission> mission_results;

        public MultiQuestStageStartResponse() { }
        public MultiQuestStageStartResponse(
            QuestStageStartInfo start_info,
            List<PersonQuestStageMission> mission_results)
        {
            this.start_info = start_info;
            this.mission_results = mission_results;
        }
        /// <summary>
        /// The dictionary goes to the base constructor first, and then the two keys specific to
        /// this type are read.
        /// </summary>
        public MultiQuestStageStartResponse(IDictionary dict) : base(dict)
        {
            // start_info is built without a null check, so the dictionary must contain it.
            // Serialize() also calls start_info.Serialize() directly.
            start_info = new QuestStageStartInfo((IDictionary)GetItem(dict, "start_info"));
            mission_results = GetList(dict, "mission_results", (o) => new PersonQuestStageMission((IDictionary)o));
        }

        public override string ToString()
        {
            return "MultiQuestStageStartResponse(" +
                "start_info=" + start_info +
                ", mission_results=" + mission_results +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "start_info", start_info.Serialize() },
                { "mission_results", SerializeList(mission_results) },
            };
        }

        /// <summary>
        /// The start info is written before the mission list. Deserialize(MemoryStream) depends on
        /// that order because it reads by position.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, start_info);
            PhotonSerializeUtil.WriteClassList(ms, mission_results);
        }
        public void Deserialize(MemoryStream ms)
        {
            // These reads must stay in the same order as the two writes in
            // Serialize(MemoryStream).
            start_info = PhotonSerializeUtil.ReadClass<QuestStageStartInfo>(ms);
            mission_results = PhotonSerializeUtil.ReadClassList<PersonQuestStageMission>(ms);
        }
    }
}
