/*
 * Carries a single int version and converts it between a dictionary, a MemoryStream and a debug
 * string.
 */
using System;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Get master versionレスポンス
    /// </summary>
    [System.Serializable]
    public class GetMasterVersionResponse : IDLiteBase, IPhotonSerializable
    {
        public int version;

        public GetMasterVersionResponse()
        {

        }

        public GetMasterVersionResponse(int version)
        {
            this.version = version;
        }

        /// <summary>
        /// Passes dict to the base constructor, then reads the "version" key with ParseInt.
        /// </summary>
        public GetMasterVersionResponse(System.Collections.IDictionary dict) : base(dict)
        {
            this.version = ParseInt(IDLiteBase.GetItem(dict, "version"));
        }

        public override string ToString()
        {
            return "GetMasterVersionResponse(" +
                "version=" + version +
                ")";
        }

        /// <summary>
        /// The dictionary form has the single key "version", the same key the dictionary
        /// constructor reads.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "version", this.version },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // The stream form is just this one int, written with Write and read back with ReadInt
            // in Deserialize.
            PhotonSerializeUtil.Write(ms, this.version);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.version = PhotonSerializeUtil.ReadInt(ms);
        }

    }
}
