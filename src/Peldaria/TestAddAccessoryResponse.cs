/*
 * Wraps a list of PersonAccessory objects and moves it between dictionary and stream forms. The
 * IDictionary constructor passes dict to the base class and builds each element with
 * PersonAccessory's own dictionary constructor. Serialize() reverses this through SerializeList,
 * and the stream methods hand the whole list to PhotonSerializeUtil's class-list helpers.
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
  public class TestAddAccessoryResponse : IDLiteBase, IPhotonSerializable {
    public List<PersonAccessory> accessories;

    public TestAddAccessoryResponse() {}
    public TestAddAccessoryResponse(List<PersonAccessory> accessories) {
      this.accessories = accessories;
    }
    public TestAddAccessoryResponse(IDictionary dict) : base(dict) {
      // Each raw element is cast to IDictionary before construction, so every entry under
      // "accessories" must be a dictionary.
      accessories = GetList<PersonAccessory>(dict, "accessories", (o) => (new PersonAccessory((IDictionary)o)));
    }

    public override string ToString() {
      // Concatenation calls List.ToString, which gives the list's type name rather than its
      // elements.
      return "TestAddAccessoryResponse(accessories=" + accessories + ")";
    }

    #region implemented abstract members of IDLiteBase

    public override Dictionary<string, object> Serialize() {
      return new Dictionary<string, object>() {
        {"accessories", SerializeList<PersonAccessory>(accessories)}
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    public void Serialize(MemoryStream ms) {
      PhotonSerializeUtil.WriteClassList(ms, accessories);
    }

    public void Deserialize(MemoryStream ms) {
      accessories = PhotonSerializeUtil.ReadClassList<PersonAccessory>(ms);
    }

    #endregion
  }
}
