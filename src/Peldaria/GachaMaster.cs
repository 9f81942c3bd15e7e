/*
 * Describes one gacha: its id, type, texts, cost type and prices, a nested GachaFeature and three
 * further strings for view and image names. Data enters through the dictionary constructor or
 * Deserialize(ms) and leaves through the dictionary Serialize or Serialize(ms). In each format,
 * the nested feature is handled by GachaFeature's own methods. The Title and Description
 * properties pass the stored text through Localizer.Translate on each read, while the fields keep
 * the raw values that both serializers write. GachaTopInfo holds one of these as its master.
 */
using System;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Gacha masterモデル（ガチャ情報マスター）
    /// </summary>
    [System.Serializable]
    public class GachaMaster : IDLiteBase, IPhotonSerializable
    {
        /// <summary>ID</summary>
        public int id;
        /// <summary>ガチャ種別</summary>
        public GachaType gacha_type;
        /// <summary>ガチャタイトル</summary>
        public string title;
        /// <summary>ガチャ説明</summary>
        public string description;
        /// <summary>コスト種別</summary>
        public ContentType cost_type;
        /// <summary>価格</summary>
        public int price;
        /// <summary>回数指定可能数</summary>
        public int bulk_count;
        /// <summary>回数指定可能時の料金</summary>
        public int bulk_price;
        /// <summary>feature（キャラクター情報）</summary>
        public GachaFeature feature;
        /// <summary>WebView ID</summary>
        public string webview_id;
        /// <summary>バナー画像</summary>
        public string banner_img;
        /// <summary>ガチャ画面背景画像</summary>
        public string background_img;

        public GachaMaster()
        {

        }

        public GachaMaster(int id, GachaType gacha_type, string title, string description, ContentType cost_type, 
        	int price, int bulk_count, int bulk_price, GachaFeature feature, string webview_id, string banner_img, 
        	string background_img)
        {
            this.id = id;
            this.gacha_type = gacha_type;
            this.title = title;
            this.description = description;
            this.cost_type = cost_type;
            this.price = price;
            this.bulk_count = bulk_count;
            this.bulk_price = bulk_price;
            this.feature = feature;
            this.webview_id = webview_id;
            this.banner_img = banner_img;
            this.background_img = background_img;
        }

        public GachaMaster(System.Collections.IDictionary dict)
        {
            this.id = ParseInt(IDLiteBase.GetItem(dict, "id"));
            // The int from the dictionary is cast straight to GachaType, and C# does not check
            // such casts. A value such as 99 is kept even if GachaType defines no member for it.
            // cost_type below is read the same way.
            this.gacha_type = (GachaType)ParseInt(IDLiteBase.GetItem(dict, "gacha_type"));
            this.title = ParseString(IDLiteBase.GetItem(dict, "title"));
            this.description = ParseString(IDLiteBase.GetItem(dict, "description"));
            this.cost_type = (ContentType)ParseInt(IDLiteBase.GetItem(dict, "cost_type"));
            this.price = ParseInt(IDLiteBase.GetItem(dict, "price"));
            this.bulk_count = ParseInt(IDLiteBase.GetItem(dict, "bulk_count"));
            this.bulk_price = ParseInt(IDLiteBase.GetItem(dict, "bulk_price"));
            // Casts the "feature" entry to IDictionary and hands it to GachaFeature, which reads
            // its own characters and accessory_ids keys from it.
            this.feature = new GachaFeature((System.Collections.IDictionary)IDLiteBase.GetItem(dict, "feature"));
            // These last three strings are read with ParseNullableString, whereas title and
            // description use ParseString.
            this.webview_id = ParseNullableString(IDLiteBase.GetItem(dict, "webview_id"));
            this.banner_img = ParseNullableString(IDLiteBase.GetItem(dict, "banner_img"));
            this.background_img = ParseNullableString(IDLiteBase.GetItem(dict, "background_img"));
        }

        public override string ToString()
        {
            return "GachaMaster(" +
                "id=" + id +
                ", gacha_type=" + gacha_type +
                ", title=" + title +
                ", description=" + description +
                ", cost_type=" + cost_type +
                ", price=" + price +
                ", bulk_count=" + bulk_count +
                ", bulk_price=" + bulk_price +
                ", feature=" + feature +
                ", webview_id=" + webview_id +
                ", banner_img=" + banner_img +
                ", background_img=" + background_img +
                ")";
        }

        /// <summary>
        /// Runs Localizer.Translate on every access and caches nothing; ToString and both
        /// serializers use the raw title and description fields instead.
        /// </summary>
        public string Title { get { return Localizer.Translate(title); } }
        public string Description { get { return Localizer.Translate(description); } }

        /// <summary>
        /// The enums go into the dictionary as boxed enum values. feature is expanded with its own
        /// Serialize, so it must not be null here or the call throws NullReferenceException.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "id", this.id },
            { "gacha_type", this.gacha_type },
            { "title", this.title },
            { "description", this.description },
            { "cost_type", this.cost_type },
            { "price", this.price },
            { "bulk_count", this.bulk_count },
            { "bulk_price", this.bulk_price },
            { "feature", this.feature.Serialize() },
            { "webview_id", this.webview_id },
            { "banner_img", this.banner_img },
            { "background_img", this.background_img },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // This write order is the wire format. Deserialize reads id, type, title, description,
            // cost type, the three numbers, feature and the three strings in exactly this
            // sequence, so a new field must be added at the same position in both methods.
            PhotonSerializeUtil.Write(ms, this.id);
            PhotonSerializeUtil.Write(ms, this.gacha_type);
            PhotonSerializeUtil.Write(ms, this.title);
            PhotonSerializeUtil.Write(ms, this.description);
            PhotonSerializeUtil.Write(ms, this.cost_type);
            PhotonSerializeUtil.Write(ms, this.price);
            PhotonSerializeUtil.Write(ms, this.bulk_count);
            PhotonSerializeUtil.Write(ms, this.bulk_price);
            PhotonSerializeUtil.Write(ms, this.feature);
            PhotonSerializeUtil.Write(ms, this.webview_id);
            PhotonSerializeUtil.Write(ms, this.banner_img);
            PhotonSerializeUtil.Write(ms, this.background_img);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.id = PhotonSerializeUtil.ReadInt(ms);
            // Reads the enums with ReadEnum, matching the Write calls that pass the enum values on
            // the sending side.
            this.gacha_type = PhotonSerializeUtil.ReadEnum<GachaType>(ms);
            this.title = PhotonSerializeUtil.ReadString(ms);
            this.description = PhotonSerializeUtil.ReadString(ms);
            this.cost_type = PhotonSerializeUtil.ReadEnum<ContentType>(ms);
            this.price = PhotonSerializeUtil.ReadInt(ms);
            this.bulk_count = PhotonSerializeUtil.ReadInt(ms);
            this.bulk_price = PhotonSerializeUtil.ReadInt(ms);
            // Reads the feature as a nested object with ReadClass<GachaFeature>, the counterpart
            // of Write(ms, feature) in Serialize.
            this.feature = PhotonSerializeUtil.ReadClass<GachaFeature>(ms);
            this.webview_id = PhotonSerializeUtil.ReadString(ms);
            this.banner_img = PhotonSerializeUtil.ReadString(ms);
            this.background_img = PhotonSerializeUtil.ReadString(ms);
        }

    }
}
