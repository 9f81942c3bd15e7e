/*
 * Pairs two integers, current and total, and converts them to and from a dictionary and a binary
 * stream. The code does not check any relation between the two values.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MissionProgressValue : IDLiteBase, IPhotonSerializable
    {

        public int current;
        public int total;

        public MissionProgressValue() { }
        public MissionProgressValue(
            int current,
            int total)
        {
            this.current = current;
            this.total = total;
        }
        public MissionProgressValue(IDictionary dict)
        {
            // Both values go through ParseInt, so the dictionary form stores them as plain ints
            // under the keys current and total.
            current = ParseInt(GetItem(dict, "current"));
            total = ParseInt(GetItem(dict, "total"));
        }

        public override string ToString()
        {
            return "MissionProgressValue(" +
                "current=" + current +
                ", total=" + total +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "current", current },
                { "total", total },
            };
        }

        /// <summary>
        /// current is written before total, and Deserialize(MemoryStream) reads them in that order.
        /// Because both are ints, a swap would not fail. It would silently exchange the two values.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, current);
            PhotonSerializeUtil.Write(ms, total);
        }
        public void Deserialize(MemoryStream ms)
        {
            current = PhotonSerializeUtil.ReadInt(ms);
            total = PhotonSerializeUtil.ReadInt(ms);
        }
    }
}
