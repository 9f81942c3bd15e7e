/*
 * Holds one magic-stone history record and converts it between three forms. The IDictionary
 * constructor reads a key/value dictionary, Serialize() writes a dictionary with the same nine
 * keys, and Serialize(MemoryStream) and Deserialize move the record through a stream. The two enum
 * fields are stored as integers in the dictionary and pass through PhotonSerializeUtil's enum
 * overloads in the stream. The stream holds no field names, so the writer and the reader must keep
 * the same nine-field order.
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
  /// 魔法石利用履歴
  /// </summary>
  [Serializable]
  public class StoneHistory : IDLiteBase, IPhotonSerializable {
    /// <summary>
    /// ID
    /// </summary>
    public long id;
    /// <summary>
    /// 種別
    /// </summary>
    public StoneHistoryType type;
    /// <summary>
    /// プラットフォーム種別
    /// </summary>
    public PlatformType platform;
    /// <summary>
    /// 課金魔法石で増加した魔法石量
    /// </summary>
    public int apple_stone;
    /// <summary>
    /// 課金魔法石で増加した魔法石量
    /// </summary>
    public int google_stone;
    /// <summary>
    /// 無償魔法石で増加した魔法石量
    /// </summary>
    public int free_stone;
    /// <summary>
    /// 関係する名前（アイテム名、キャラクター名、ユーザー名、など）
    /// </summary>
    public string name_id;
    /// <summary>
    /// 備考、メモ、処理の内容を人の言葉で
    /// </summary>
    public string memo;
    /// <summary>
    /// 記録日時　システムに都合の良いunix時間。画面表示の際に変更します
    /// </summary>
    public long created_at;

    /// <summary>
    /// Leaves every field at its default value, so Deserialize can fill the instance from a stream
    /// afterwards.
    /// </summary>
    public StoneHistory() {}
    public StoneHistory(long id, StoneHistoryType type, PlatformType platform, int apple_stone, int google_stone, int free_stone, string name_id, string memo, long created_at) {
      this.id = id;
      this.type = type;
      this.platform = platform;
      this.apple_stone = apple_stone;
      this.google_stone = google_stone;
      this.free_stone = free_stone;
      this.name_id = name_id;
      this.memo = memo;
      this.created_at = created_at;
    }
    /// <summary>
    /// Reads each key with GetItem and the parse helpers. It runs the base class's parameterless
    /// constructor, while the response classes call base(dict). The keys are the ones Serialize()
    /// writes, so passing Serialize() output back in rebuilds the same field values.
    /// </summary>
    public StoneHistory(IDictionary dict) {
      id = ParseLong(GetItem(dict, "id"));
      // Enums arrive as integers: a type that Serialize() stored as 2 comes back as
      // (StoneHistoryType)2.
      type = (StoneHistoryType)ParseInt(GetItem(dict, "type"));
      platform = (PlatformType)ParseInt(GetItem(dict, "platform"));
      apple_stone = ParseInt(GetItem(dict, "apple_stone"));
      google_stone = ParseInt(GetItem(dict, "google_stone"));
      free_stone = ParseInt(GetItem(dict, "free_stone"));
      name_id = ParseString(GetItem(dict, "name_id"));
      memo = ParseNullableString(GetItem(dict, "memo"));
      created_at = ParseLong(GetItem(dict, "created_at"));
    }

    public override string ToString() {
      return string.Format("StoneHistory(id={0}, type={1}, platform={2}, apple_stone={3}, google_stone={4}, free_stone={5}, name_id={6}, memo={7}, created_at={8})", id, type, platform, apple_stone, google_stone, free_stone, name_id, memo, created_at);
    }

    #region implemented abstract members of IDLiteBase

    /// <summary>
    /// The enums are cast to int so the dictionary holds plain numbers that the IDictionary
    /// constructor can pass to ParseInt.
    /// </summary>
    public override Dictionary<string, object> Serialize() {
      return new Dictionary<string, object>() {
        {"id", id},
        {"type", (int)type},
        {"platform", (int)platform},
        {"apple_stone", apple_stone},
        {"google_stone", google_stone},
        {"free_stone", free_stone},
        {"name_id", name_id},
        {"memo", memo},
        {"created_at", created_at}
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    public void Serialize(MemoryStream ms) {
      PhotonSerializeUtil.Write(ms, id);
      // The IConvertible cast selects the enum-capable Write overload, and Deserialize reads that
      // same slot back with ReadEnum<StoneHistoryType>.
      PhotonSerializeUtil.Write(ms, (IConvertible)type);
      PhotonSerializeUtil.Write(ms, (IConvertible)platform);
      PhotonSerializeUtil.Write(ms, apple_stone);
      PhotonSerializeUtil.Write(ms, google_stone);
      PhotonSerializeUtil.Write(ms, free_stone);
      PhotonSerializeUtil.Write(ms, name_id);
      PhotonSerializeUtil.Write(ms, memo);
      PhotonSerializeUtil.Write(ms, created_at);
    }

    /// <summary>
    /// Reads must follow Serialize's order exactly: id, type, platform, the three stone counts,
    /// name_id, memo, created_at. Swapping any two reads would shift every field after them.
    /// </summary>
    public void Deserialize(MemoryStream ms) {
      id = PhotonSerializeUtil.ReadLong(ms);
      type = PhotonSerializeUtil.ReadEnum<StoneHistoryType>(ms);
      platform = PhotonSerializeUtil.ReadEnum<PlatformType>(ms);
      apple_stone = PhotonSerializeUtil.ReadInt(ms);
      google_stone = PhotonSerializeUtil.ReadInt(ms);
      free_stone = PhotonSerializeUtil.ReadInt(ms);
      name_id = PhotonSerializeUtil.ReadString(ms);
      memo = PhotonSerializeUtil.ReadString(ms);
      created_at = PhotonSerializeUtil.ReadLong(ms);
    }

    #endregion
  }
}
