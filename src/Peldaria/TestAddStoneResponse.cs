/*
 * Wraps a list of PrivatePerson objects under the key "person". Its layout matches
 * TestAddCoinResponse field for field: the dictionary constructor builds each element from its
 * sub-dictionary, and the stream methods pass the list to the class-list helpers.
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
  public class TestAddStoneResponse : IDLiteBase, IPhotonSerializable {
    public List<PrivatePerson> person;

    public TestAddStoneResponse() {}
    public TestAddStoneResponse(List<PrivatePerson> person) {
      this.person = person;
    }
    public TestAddStoneResponse(IDictionary dict) : base(dict) {
      // Every element must be a dictionary, because each one is cast to IDictionary before
      // PrivatePerson is built from it.
      person = GetList<PrivatePerson>(dict, "person", (o) => (new PrivatePerson((IDictionary)o)));
    }

    public override string ToString() {
      return "TestAddStoneResponse(person=" + person + ")";
    }

    #region implemented abstract members of IDLiteBase

    public override Dictionary<string, object> Serialize() {
      return new Dictionary<string, object>() {
        {"person", SerializeList<PrivatePerson>(person)}
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    public void Serialize(MemoryStream ms) {
      PhotonSerializeUtil.WriteClassList(ms, person);
    }

    public void Deserialize(MemoryStream ms) {
      // Reads the list back with the class-list reader that matches WriteClassList in Serialize.
      person = PhotonSerializeUtil.ReadClassList<PrivatePerson>(ms);
    }

    #endregion
  }
}
