/*
 * Holds one magic-stone purchase record: platform, product_id, the apple and google money counts,
 * and country_price. It converts the record between dictionary and stream forms. The IDictionary
 * constructor parses each key, Serialize() emits the same five keys with platform as an int, and
 * the stream methods write and read the fields in one fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Jalvezo.Common;

#pragma warning disable 0219
#pragma warning disable 0108

namespace Peldaria {

  /// <summary>
  /// 魔法石購入実績
  /// </summary>
  [Serializable]
  public class VirtualMoneyPurchaseHistory : IDLiteBase, IPhotonSerializable {
    /// <summary>
    /// プラットフォーム種別
    /// </summary>
    public PlatformType platform;
    /// <summary>
    /// プロダクトID
    /// </summary>
    public string product_id;
    /// <summary>
    /// 課金魔法石
    /// </summary>
    public int apple_money;
    /// <summary>
    /// 課金魔法石
    /// </summary>
    public int google_money;
    /// <summary>
    /// 各国通貨金額
    /// </summary>
    public string country_price;

    /// <summary>
    /// Leaves the fields at their defaults so Deserialize can fill them.
    /// </summary>
    public VirtualMoneyPurchaseHistory() {}
    public VirtualMoneyPurchaseHistory(PlatformType platform, string product_id, int apple_money, int google_money, string country_price) {
      this.platform = platform;
      this.product_id = product_id;
      this.apple_money = apple_money;
      this.google_money = google_money;
      this.country_price = country_price;
    }
    /// <summary>
    /// Runs the base's parameterless constructor rather than base(dict). The two string fields go
    /// through ParseNullableString, and the counts go through ParseInt.
    /// </summary>
    public VirtualMoneyPurchaseHistory(IDictionary dict) {
      // The platform is stored as an int and cast back. A stored 1 becomes (PlatformType)1.
      platform = (PlatformType)ParseInt(GetItem(dict, "platform"));
      product_id = ParseNullableString(GetItem(dict, "product_id"));
      apple_money = ParseInt(GetItem(dict, "apple_money"));
      google_money = ParseInt(GetItem(dict, "google_money"));
      country_price = ParseNullableString(GetItem(dict, "country_price"));
    }

    public override string ToString() {
      return string.Format("VirtualMoneyPurchaseHistory(platform={0}, product_id={1}, apple_money={2}, google_money={3}, country_price={4})", platform, product_id, apple_money, google_money, country_price);
    }

    #region implemented abstract members of IDLiteBase

    /// <summary>
    /// Casts the platform to int to match what the IDictionary constructor parses.
    /// </summary>
    public override Dictionary<string, object> Serialize() {
      return new Dictionary<string, object>() {
        {"platform", (int)platform},
        {"product_id", product_id},
        {"apple_money", apple_money},
        {"google_money", google_money},
        {"country_price", country_price}
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    /// <summary>
    /// The stream layout is platform, product_id, apple_money, google_money, country_price, with
    /// strings and ints interleaved. Deserialize must read in exactly this order.
    /// </summary>
    public void Serialize(MemoryStream ms) {
      PhotonSerializeUtil.Write(ms, (IConvertible)platform);
      PhotonSerializeUtil.Write(ms, product_id);
      PhotonSerializeUtil.Write(ms, apple_money);
      PhotonSerializeUtil.Write(ms, google_money);
      PhotonSerializeUtil.Write(ms, country_price);
    }

    /// <summary>
    /// Mirrors Serialize's order field by field. ReadEnum reads the value written through the
    /// IConvertible overload.
    /// </summary>
    public void Deserialize(MemoryStream ms) {
      platform = PhotonSerializeUtil.ReadEnum<PlatformType>(ms);
      product_id = PhotonSerializeUtil.ReadString(ms);
      apple_money = PhotonSerializeUtil.ReadInt(ms);
      google_money = PhotonSerializeUtil.ReadInt(ms);
      country_price = PhotonSerializeUtil.ReadString(ms);
    }

    #endregion
  }
}
