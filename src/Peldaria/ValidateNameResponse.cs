/*
 * Carries a single name string between dictionary and stream forms. The dictionary constructor
 * parses the "name" key after the base class has seen dict, and Serialize() writes the same key
 * back. The stream methods write and read the one string.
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
  public class ValidateNameResponse : IDLiteBase, IPhotonSerializable {
    public string name;

    public ValidateNameResponse() {}
    public ValidateNameResponse(string name) {
      this.name = name;
    }
    public ValidateNameResponse(IDictionary dict) : base(dict) {
      // Uses the same "name" key that Serialize() writes, so the dictionary form round-trips.
      name = ParseString(GetItem(dict, "name"));
    }

    public override string ToString() {
      return "ValidateNameResponse(name=" + name + ")";
    }

    #region implemented abstract members of IDLiteBase

    public override Dictionary<string, object> Serialize() {
      return new Dictionary<string, object>() {
        {"name", name}
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    public void Serialize(MemoryStream ms) {
      PhotonSerializeUtil.Write(ms, name);
    }

    public void Deserialize(MemoryStream ms) {
      name = PhotonSerializeUtil.ReadString(ms);
    }

    #endregion
  }
}
