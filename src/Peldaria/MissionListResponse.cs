/*
 * Wraps a single list of MissionProgress entries and carries it through the dictionary and
 * binary-stream conversions. The stream holds only that list, so Serialize(MemoryStream) and
 * Deserialize(MemoryStream) must both change if a field is ever added.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MissionListResponse : IDLiteBase, IPhotonSerializable
    {

        public List<MissionProgress> mission_progress_list;

        public MissionListResponse() { }
        public MissionListResponse(
            List<MissionProgress> mission_progress_list)
        {
            this.mission_progress_list = mission_progress_list;
        }
        public MissionListResponse(IDictionary dict) : base(dict)
        {
            // Each raw list item is cast to IDictionary and turned into a MissionProgress by the
            // factory lambda.
            mission_progress_list = GetList(dict, "mission_progress_list", (o) => new MissionProgress((IDictionary)o));
        }

        public override string ToString()
        {
            return "MissionListResponse(" +
                "mission_progress_list=" + mission_progress_list +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "mission_progress_list", SerializeList(mission_progress_list) },
            };
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList(ms, mission_progress_list);
        }
        public void Deserialize(MemoryStream ms)
        {
            // This reads the one list written by Serialize(MemoryStream), so nothing precedes or
            // follows it in this type's part of the stream.
            mission_progress_list = PhotonSerializeUtil.ReadClassList<MissionProgress>(ms);
        }
    }
}
