/*
 * Holds one magic-stone gain record of seven fields and moves it between dictionary and stream
 * forms. The IDictionary constructor parses each key, Serialize() emits the same keys with
 * platform as an int, and the stream methods use one fixed field order. Its fields and order match
 * VirtualMoneyConsumeHistory exactly.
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
  /// 魔法石獲得履歴
  /// </summary>
  [Serializable]
  public class VirtualMoneyGainHistory : IDLiteBase, IPhotonSerializable {
    /// <summary>
    /// プラットフォーム種別
    /// </summary>
    public PlatformType platform;
    /// <summary>
    /// 課金魔法石
    /// </summary>
    public int apple_money;
    /// <summary>
    /// 課金魔法石
    /// </summary>
    public int google_money;
    /// <summary>
    /// 無償魔法石
    /// </summary>
    public int free_money;
    /// <summary>
    /// 関係する名前
    /// </summary>
    public string name_id;
    /// <summary>
    /// デバッグコンソールを利用したかどうか
    /// </summary>
    public bool is_debug;
    /// <summary>
    /// 記録日時　システムに都合の良いunix時間。画面表示の際に変更します
    /// </summary>
    public long created_at;

    /// <summary>
    /// Leaves every field at its default, so Deserialize can populate the instance from a stream.
    /// </summary>
    public VirtualMoneyGainHistory() {}
    public VirtualMoneyGainHistory(PlatformType platform, int apple_money, int google_money, int free_money, string name_id, bool is_debug, long created_at) {
      this.platform = platform;
      this.apple_money = apple_money;
      this.google_money = google_money;
      this.free_money = free_money;
      this.name_id = name_id;
      this.is_debug = is_debug;
      this.created_at = created_at;
    }
    /// <summary>
    /// Runs the base class's parameterless constructor rather than base(dict), then parses each key
    /// with the helper for that field's type.
    /// </summary>
    public VirtualMoneyGainHistory(IDictionary dict) {
      // Converts the stored integer back to PlatformType. For example, 2 from Serialize() becomes
      // (PlatformType)2.
      platform = (PlatformType)ParseInt(GetItem(dict, "platform"));
      apple_money = ParseInt(GetItem(dict, "apple_money"));
      google_money = ParseInt(GetItem(dict, "google_money"));
      free_money = ParseInt(GetItem(dict, "free_money"));
      name_id = ParseString(GetItem(dict, "name_id"));
      // is_debug is parsed with ParseBool, and the stream form carries it through Write and
      // ReadBool.
      is_debug = ParseBool(GetItem(dict, "is_debug"));
      created_at = ParseLong(GetItem(dict, "created_at"));
    }

    public override string ToString() {
      return string.Format("VirtualMoneyGainHistory(platform={0}, apple_money={1}, google_money={2}, free_money={3}, name_id={4}, is_debug={5}, created_at={6})", platform, apple_money, google_money, free_money, name_id, is_debug, created_at);
    }

    #region implemented abstract members of IDLiteBase

    /// <summary>
    /// The platform is stored as an int, the form the IDictionary constructor expects for ParseInt.
    /// </summary>
    public override Dictionary<string, object> Serialize() {
      return new Dictionary<string, object>() {
        {"platform", (int)platform},
        {"apple_money", apple_money},
        {"google_money", google_money},
        {"free_money", free_money},
        {"name_id", name_id},
        {"is_debug", is_debug},
        {"created_at", created_at}
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    public void Serialize(MemoryStream ms) {
      // The IConvertible cast routes the enum to the Write overload whose output
      // ReadEnum<PlatformType> reads back.
      PhotonSerializeUtil.Write(ms, (IConvertible)platform);
      PhotonSerializeUtil.Write(ms, apple_money);
      PhotonSerializeUtil.Write(ms, google_money);
      PhotonSerializeUtil.Write(ms, free_money);
      PhotonSerializeUtil.Write(ms, name_id);
      PhotonSerializeUtil.Write(ms, is_debug);
      PhotonSerializeUtil.Write(ms, created_at);
    }

    /// <summary>
    /// Reads must stay in Serialize's order: platform, the three money counts, name_id, is_debug,
    /// created_at. A change to one side has to be made on the other as well.
    /// </summary>
    public void Deserialize(MemoryStream ms) {
      platform = PhotonSerializeUtil.ReadEnum<PlatformType>(ms);
      apple_money = PhotonSerializeUtil.ReadInt(ms);
      google_money = PhotonSerializeUtil.ReadInt(ms);
      free_money = PhotonSerializeUtil.ReadInt(ms);
      name_id = PhotonSerializeUtil.ReadString(ms);
      is_debug = PhotonSerializeUtil.ReadBool(ms);
      created_at = PhotonSerializeUtil.ReadLong(ms);
    }

    #endregion
  }
}
