/*
 * Wraps one GachaMaster with a play count and a limit flag, and converts the three between a
 * dictionary, a MemoryStream and a debug string. GachaIndexResponse builds a list of these, and
 * each one builds its master from the nested "master" entry, so one GachaTopInfo carries a full
 * gacha description.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Gacha top infoモデル
    /// </summary>
    [System.Serializable]
    public class GachaTopInfo : IDLiteBase, IPhotonSerializable
    {
        public GachaMaster master;
        /// <summary>プレイ済み回数</summary>
        public int play_count;
        /// <summary>上限到達済みか</summary>
        public bool reach_limit;

        public GachaTopInfo()
        {

        }

        public GachaTopInfo(GachaMaster master, int play_count, bool reach_limit)
        {
            this.master = master;
            this.play_count = play_count;
            this.reach_limit = reach_limit;
        }

        public GachaTopInfo(System.Collections.IDictionary dict)
        {
            // Casts the nested "master" entry to IDictionary and has GachaMaster parse it, which
            // in turn parses its own feature.
            this.master = new GachaMaster((System.Collections.IDictionary)IDLiteBase.GetItem(dict, "master"));
            this.play_count = ParseInt(IDLiteBase.GetItem(dict, "play_count"));
            this.reach_limit = ParseBool(IDLiteBase.GetItem(dict, "reach_limit"));
        }

        public override string ToString()
        {
            return "GachaTopInfo(" +
                "master=" + master +
                ", play_count=" + play_count +
                ", reach_limit=" + reach_limit +
                ")";
        }

        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "master", this.master.Serialize() },
            { "play_count", this.play_count },
            { "reach_limit", this.reach_limit },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // The order is master, count, flag. Deserialize reads the master with
            // ReadClass<GachaMaster> first, then the int, then the bool.
            PhotonSerializeUtil.Write(ms, this.master);
            PhotonSerializeUtil.Write(ms, this.play_count);
            PhotonSerializeUtil.Write(ms, this.reach_limit);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.master = PhotonSerializeUtil.ReadClass<GachaMaster>(ms);
            this.play_count = PhotonSerializeUtil.ReadInt(ms);
            this.reach_limit = PhotonSerializeUtil.ReadBool(ms);
        }

    }
}
