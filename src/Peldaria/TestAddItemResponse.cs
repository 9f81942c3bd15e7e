/*
 * Wraps a list of PersonItem objects under the key "items". The dictionary constructor builds each
 * element with PersonItem's dictionary constructor, and Serialize() and the stream methods hand
 * the whole list to SerializeList and PhotonSerializeUtil's class-list helpers.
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
  public class TestAddItemResponse : IDLiteBase, IPhotonSerializable {
    public List<PersonItem> items;

    public TestAddItemResponse() {}
    public TestAddItemResponse(List<PersonItem> items) {
      this.items = items;
    }
    public TestAddItemResponse(IDictionary dict) : base(dict) {
      // Each element is cast to IDictionary, so the "items" entries must all be dictionaries.
      items = GetList<PersonItem>(dict, "items", (o) => (new PersonItem((IDictionary)o)));
    }

    public override string ToString() {
      return "TestAddItemResponse(items=" + items + ")";
    }

    #region implemented abstract members of IDLiteBase

    public override Dictionary<string, object> Serialize() {
      // SerializeList's type argument is inferred from items here; the other list responses spell
      // it out.
      return new Dictionary<string, object>() {
        {"items", SerializeList(items)}
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    public void Serialize(MemoryStream ms) {
      PhotonSerializeUtil.WriteClassList(ms, items);
    }

    public void Deserialize(MemoryStream ms) {
      items = PhotonSerializeUtil.ReadClassList<PersonItem>(ms);
    }

    #endregion
  }
}
