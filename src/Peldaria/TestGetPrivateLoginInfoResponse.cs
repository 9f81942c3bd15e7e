/*
 * Holds four login values, a person id, uuid, common_key and auth_count, and converts them between
 * dictionary and stream forms. The IDictionary constructor passes dict to the base class and
 * parses each key. Serialize() emits those same four keys, and the stream methods write and read
 * the fields in one fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Jalvezo.Common;

#pragma warning disable 0219
#pragma warning disable 0108

namespace Peldaria {

  [Serializable]
  public class TestGetPrivateLoginInfoResponse : IDLiteBase, IPhotonSerializable {
    public int person_id;
    public string uuid;
    public string common_key;
    public int auth_count;

    public TestGetPrivateLoginInfoResponse() {}
    public TestGetPrivateLoginInfoResponse(int person_id, string uuid, string common_key, int auth_count) {
      this.person_id = person_id;
      this.uuid = uuid;
      this.common_key = common_key;
      this.auth_count = auth_count;
    }
    /// <summary>
    /// The key names match those Serialize() writes, so dictionary output fed back here restores
    /// all four fields.
    /// </summary>
    public TestGetPrivateLoginInfoResponse(IDictionary dict) : base(dict) {
      person_id = ParseInt(GetItem(dict, "person_id"));
      uuid = ParseString(GetItem(dict, "uuid"));
      common_key = ParseString(GetItem(dict, "common_key"));
      auth_count = ParseInt(GetItem(dict, "auth_count"));
    }

    public override string ToString() {
      // Lists all four fields in declaration order.
      return string.Format("TestGetPrivateLoginInfoResponse(person_id={0}, uuid={1}, common_key={2}, auth_count={3})", person_id, uuid, common_key, auth_count);
    }

    #region implemented abstract members of IDLiteBase

    public override Dictionary<string, object> Serialize() {
      return new Dictionary<string, object>() {
        {"person_id", person_id},
        {"uuid", uuid},
        {"common_key", common_key},
        {"auth_count", auth_count}
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    /// <summary>
    /// The stream layout is person_id, uuid, common_key, auth_count with no field names.
    /// Deserialize must read in this same order, or it will assign bytes to the wrong fields.
    /// </summary>
    public void Serialize(MemoryStream ms) {
      PhotonSerializeUtil.Write(ms, person_id);
      PhotonSerializeUtil.Write(ms, uuid);
      PhotonSerializeUtil.Write(ms, common_key);
      PhotonSerializeUtil.Write(ms, auth_count);
    }

    public void Deserialize(MemoryStream ms) {
      person_id = PhotonSerializeUtil.ReadInt(ms);
      uuid = PhotonSerializeUtil.ReadString(ms);
      common_key = PhotonSerializeUtil.ReadString(ms);
      auth_count = PhotonSerializeUtil.ReadInt(ms);
    }

    #endregion
  }
}
