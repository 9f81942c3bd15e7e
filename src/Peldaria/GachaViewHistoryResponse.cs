/*
 * Carries a list of GachaHistoryInfo records and converts it between a dictionary, a MemoryStream
 * and a debug string. Each record holds its own list of GachaContentMaster results, so parsing
 * here builds two levels of lists.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Gacha view historyレスポンス
    /// </summary>
    [System.Serializable]
    public class GachaViewHistoryResponse : IDLiteBase, IPhotonSerializable
    {
        public List<GachaHistoryInfo> gacha_histories;

        public GachaViewHistoryResponse()
        {

        }

        public GachaViewHistoryResponse(List<GachaHistoryInfo> gacha_histories)
        {
            this.gacha_histories = gacha_histories;
        }

        /// <summary>
        /// Passes dict to the base constructor, then maps every element of "gacha_histories"
        /// through the GachaHistoryInfo dictionary constructor.
        /// </summary>
        public GachaViewHistoryResponse(System.Collections.IDictionary dict) : base(dict)
        {
            this.gacha_histories = IDLiteBase.GetList(dict, "gacha_histories",
                (o) => new GachaHistoryInfo((System.Collections.IDictionary)o));
        }

        public override string ToString()
        {
            // The list prints through List<T>.ToString, which shows the type name, not the
            // records.
            return "GachaViewHistoryResponse(" +
                "gacha_histories=" + gacha_histories +
                ")";
        }

        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "gacha_histories", IDLiteBase.SerializeList(this.gacha_histories) },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // The stream holds only this one class list, and Deserialize reads it back with
            // ReadClassList<GachaHistoryInfo>.
            PhotonSerializeUtil.WriteClassList<GachaHistoryInfo>(ms, this.gacha_histories);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.gacha_histories = PhotonSerializeUtil.ReadClassList<GachaHistoryInfo>(ms);
        }

    }
}
