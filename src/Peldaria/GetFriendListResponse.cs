/*
 * Carries a list of FriendWithPersonInfo entries and converts it between a dictionary, a
 * MemoryStream and a debug string. It has the same single-list shape as the other list responses
 * here: the list is both the only field and the only key.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Get friend listレスポンス
    /// </summary>
    [System.Serializable]
    public class GetFriendListResponse : IDLiteBase, IPhotonSerializable
    {
        public List<FriendWithPersonInfo> friend_list;

        public GetFriendListResponse()
        {

        }

        public GetFriendListResponse(List<FriendWithPersonInfo> friend_list)
        {
            this.friend_list = friend_list;
        }

        /// <summary>
        /// Passes dict to the base constructor, then builds each "friend_list" element with the
        /// FriendWithPersonInfo dictionary constructor.
        /// </summary>
        public GetFriendListResponse(System.Collections.IDictionary dict) : base(dict)
        {
            this.friend_list = IDLiteBase.GetList(dict, "friend_list",
                (o) => new FriendWithPersonInfo((System.Collections.IDictionary)o));
        }

        public override string ToString()
        {
            // Prints the list through List<T>.ToString, which gives its type name rather than the
            // friends it holds.
            return "GetFriendListResponse(" +
                "friend_list=" + friend_list +
                ")";
        }

        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "friend_list", IDLiteBase.SerializeList(this.friend_list) },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // Only one class list goes to the stream, and Deserialize reads exactly one back.
            PhotonSerializeUtil.WriteClassList<FriendWithPersonInfo>(ms, this.friend_list);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.friend_list = PhotonSerializeUtil.ReadClassList<FriendWithPersonInfo>(ms);
        }

    }
}
