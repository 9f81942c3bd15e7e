/*
 * Holds two strings, invitation_url and code, and converts them between a dictionary, a
 * MemoryStream and a debug string.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Invitation create urlレスポンス
    /// </summary>
    [System.Serializable]
    public class InvitationCreateUrlResponse : IDLiteBase, IPhotonSerializable
    {
        public string invitation_url;
        public string code;

        public InvitationCreateUrlResponse()
        {

        }

        public InvitationCreateUrlResponse(string invitation_url, string code)
        {
            this.invitation_url = invitation_url;
            this.code = code;
        }

        /// <summary>
        /// Passes dict to the base constructor, then reads both keys with ParseString.
        /// </summary>
        public InvitationCreateUrlResponse(System.Collections.IDictionary dict) : base(dict)
        {
            this.invitation_url = ParseString(IDLiteBase.GetItem(dict, "invitation_url"));
            this.code = ParseString(IDLiteBase.GetItem(dict, "code"));
        }

        public override string ToString()
        {
            // Both strings are printed as they are; a null one adds nothing between its label and
            // the next comma.
            return "InvitationCreateUrlResponse(" +
                "invitation_url=" + invitation_url +
                ", code=" + code +
                ")";
        }

        /// <summary>
        /// The dictionary form uses the same two keys the dictionary constructor reads.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "invitation_url", this.invitation_url },
            { "code", this.code },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // The order is invitation_url then code. Both are strings, so Deserialize must read
            // them in this same order or the two values would silently trade places.
            PhotonSerializeUtil.Write(ms, this.invitation_url);
            PhotonSerializeUtil.Write(ms, this.code);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.invitation_url = PhotonSerializeUtil.ReadString(ms);
            this.code = PhotonSerializeUtil.ReadString(ms);
        }

    }
}
