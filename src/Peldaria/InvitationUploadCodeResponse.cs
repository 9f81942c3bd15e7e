/*
 * Holds a single bool, updated, and converts it between a dictionary, a MemoryStream and a debug
 * string.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Invitation upload codeレスポンス
    /// </summary>
    [System.Serializable]
    public class InvitationUploadCodeResponse : IDLiteBase, IPhotonSerializable
    {
        public bool updated;

        public InvitationUploadCodeResponse()
        {

        }

        public InvitationUploadCodeResponse(bool updated)
        {
            this.updated = updated;
        }

        /// <summary>
        /// Passes dict to the base constructor, then reads the "updated" key with ParseBool.
        /// </summary>
        public InvitationUploadCodeResponse(System.Collections.IDictionary dict) : base(dict)
        {
            this.updated = ParseBool(IDLiteBase.GetItem(dict, "updated"));
        }

        public override string ToString()
        {
            // The bool prints as True or False, the form bool.ToString gives.
            return "InvitationUploadCodeResponse(" +
                "updated=" + updated +
                ")";
        }

        /// <summary>
        /// The value is boxed into the dictionary under "updated", the key the constructor reads.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "updated", this.updated },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // The stream form is one bool, written with Write and read back with ReadBool in
            // Deserialize.
            PhotonSerializeUtil.Write(ms, this.updated);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.updated = PhotonSerializeUtil.ReadBool(ms);
        }

    }
}
