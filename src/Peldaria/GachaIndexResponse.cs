/*
 * Carries the list of GachaTopInfo entries, one per gacha, and converts it between a dictionary, a
 * MemoryStream and a debug string. Each GachaTopInfo in turn holds a GachaMaster with its
 * GachaFeature, so parsing here walks down through the whole gacha tree.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Gacha indexレスポンス
    /// </summary>
    [System.Serializable]
    public class GachaIndexResponse : IDLiteBase, IPhotonSerializable
    {
        public List<GachaTopInfo> gacha;

        public GachaIndexResponse()
        {

        }

        public GachaIndexResponse(List<GachaTopInfo> gacha)
        {
            this.gacha = gacha;
        }

        /// <summary>
        /// Passes the whole dictionary to the base constructor first, then builds each list element
        /// with the GachaTopInfo dictionary constructor.
        /// </summary>
        public GachaIndexResponse(System.Collections.IDictionary dict) : base(dict)
        {
            this.gacha = IDLiteBase.GetList(dict, "gacha",
                (o) => new GachaTopInfo((System.Collections.IDictionary)o));
        }

        public override string ToString()
        {
            return "GachaIndexResponse(" +
                "gacha=" + gacha +
                ")";
        }

        /// <summary>
        /// Turns nested entries back into dictionaries with IDLiteBase.SerializeList, mirroring how
        /// the dictionary constructor builds them.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "gacha", IDLiteBase.SerializeList(this.gacha) },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList<GachaTopInfo>(ms, this.gacha);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.gacha = PhotonSerializeUtil.ReadClassList<GachaTopInfo>(ms);
        }

    }
}
