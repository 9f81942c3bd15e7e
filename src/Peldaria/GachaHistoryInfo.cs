/*
 * Represents one gacha history record: a master id, a title, a list of GachaContentMaster results
 * and a long creation value. It is filled either from a dictionary, reading each key with the base
 * class parse helpers, or from a MemoryStream, and it can be written back to either form.
 * GachaViewHistoryResponse builds a list of these from its "gacha_histories" entry. The stream
 * form carries no field names, so Serialize(ms) and Deserialize(ms) must keep the same field
 * order.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Gacha history infoモデル（ガチャ履歴情報）
    /// </summary>
    [System.Serializable]
    public class GachaHistoryInfo : IDLiteBase, IPhotonSerializable
    {
        /// <summary>ガチャ情報マスターID</summary>
        public int gacha_m_id;
        /// <summary>ガチャタイトル</summary>
        public string gacha_title;
        /// <summary>抽選結果</summary>
        public List<GachaContentMaster> contents;
        /// <summary>実施日</summary>
        public long created_at;

        public GachaHistoryInfo()
        {

        }

        public GachaHistoryInfo(int gacha_m_id, string gacha_title, List<GachaContentMaster> contents, long created_at)
        {
            this.gacha_m_id = gacha_m_id;
            this.gacha_title = gacha_title;
            this.contents = contents;
            this.created_at = created_at;
        }

        public GachaHistoryInfo(System.Collections.IDictionary dict)
        {
            // Unlike the response classes, this constructor does not pass dict to the base
            // constructor; it reads only its own four keys.
            this.gacha_m_id = ParseInt(IDLiteBase.GetItem(dict, "gacha_m_id"));
            this.gacha_title = ParseString(IDLiteBase.GetItem(dict, "gacha_title"));
            this.contents = IDLiteBase.GetList(dict, "contents",
                (o) => new GachaContentMaster((System.Collections.IDictionary)o));
            // created_at is parsed as a long, and the stream side uses Write and ReadLong, so the
            // value keeps 64 bits in both forms.
            this.created_at = ParseLong(IDLiteBase.GetItem(dict, "created_at"));
        }

        public override string ToString()
        {
            return "GachaHistoryInfo(" +
                "gacha_m_id=" + gacha_m_id +
                ", gacha_title=" + gacha_title +
                ", contents=" + contents +
                ", created_at=" + created_at +
                ")";
        }

        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "gacha_m_id", this.gacha_m_id },
            { "gacha_title", this.gacha_title },
            { "contents", IDLiteBase.SerializeList(this.contents) },
            { "created_at", this.created_at },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // The wire order is int, string, content list, long. Deserialize reads the same four
            // in the same order, and changing one side alone would shift every later read.
            PhotonSerializeUtil.Write(ms, this.gacha_m_id);
            PhotonSerializeUtil.Write(ms, this.gacha_title);
            PhotonSerializeUtil.WriteClassList<GachaContentMaster>(ms, this.contents);
            PhotonSerializeUtil.Write(ms, this.created_at);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.gacha_m_id = PhotonSerializeUtil.ReadInt(ms);
            this.gacha_title = PhotonSerializeUtil.ReadString(ms);
            this.contents = PhotonSerializeUtil.ReadClassList<GachaContentMaster>(ms);
            this.created_at = PhotonSerializeUtil.ReadLong(ms);
        }

    }
}
