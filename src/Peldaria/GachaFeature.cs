/*
 * Holds a list of GachaCharacter objects and a list of integer accessory ids. It converts them to
 * and from a string-keyed dictionary, to and from a MemoryStream through PhotonSerializeUtil, and
 * to a debug string. GachaMaster builds one from its "feature" entry and writes it back in both
 * formats, so this type is the nested part of a gacha master record.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Gacha featureモデル（キャラクター情報）
    /// </summary>
    [System.Serializable]
    public class GachaFeature : IDLiteBase, IPhotonSerializable
    {
        /// <summary>アップキャラクター</summary>
        public List<GachaCharacter> characters;
        /// <summary>アクセサリーマスターID</summary>
        public List<int> accessory_ids;

        public GachaFeature()
        {

        }

        /// <summary>
        /// Stores the given lists as they are, without copying, so the caller and this object share
        /// them.
        /// </summary>
        public GachaFeature(List<GachaCharacter> characters, List<int> accessory_ids)
        {
            this.characters = characters;
            this.accessory_ids = accessory_ids;
        }

        public GachaFeature(System.Collections.IDictionary dict)
        {
            this.characters = IDLiteBase.GetList(dict, "characters",
                (o) => new GachaCharacter((System.Collections.IDictionary)o));
            // Each element of "accessory_ids" goes through ParseInt, so the result is a List<int>
            // in the source order.
            this.accessory_ids = IDLiteBase.GetList(dict, "accessory_ids",
                (o) => ParseInt(o));
        }

        public override string ToString()
        {
            // Both fields print through List<T>.ToString, which gives the type name rather than
            // the elements.
            return "GachaFeature(" +
                "characters=" + characters +
                ", accessory_ids=" + accessory_ids +
                ")";
        }

        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "characters", IDLiteBase.SerializeList(this.characters) },
            { "accessory_ids", this.accessory_ids },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList(ms, this.characters);
            // Must stay after the character list, because Deserialize reads the two lists in this
            // same order.
            PhotonSerializeUtil.WriteValueList(ms, this.accessory_ids);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.characters = PhotonSerializeUtil.ReadClassList<GachaCharacter>(ms);
            this.accessory_ids = PhotonSerializeUtil.ReadValueList<int>(ms);
        }

    }
}
