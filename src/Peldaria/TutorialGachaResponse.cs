/*
 * Carries two PersonCharacter objects and delegates each one's conversion to PersonCharacter
 * itself. The dictionary constructor builds each character from its own sub-dictionary.
 * Serialize() nests each character's Serialize() result, and the stream methods write and read
 * both as nested classes with my_character first.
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
  public class TutorialGachaResponse : IDLiteBase, IPhotonSerializable {
    public PersonCharacter my_character;
    public PersonCharacter get_character;

    public TutorialGachaResponse() {}
    public TutorialGachaResponse(PersonCharacter my_character, PersonCharacter get_character) {
      this.my_character = my_character;
      this.get_character = get_character;
    }
    public TutorialGachaResponse(IDictionary dict) : base(dict) {
      // GetItem's result is cast to IDictionary, so both keys must hold dictionaries.
      my_character = new PersonCharacter((IDictionary)GetItem(dict, "my_character"));
      get_character = new PersonCharacter((IDictionary)GetItem(dict, "get_character"));
    }

    public override string ToString() {
      return "TutorialGachaResponse(my_character=" + my_character + ", get_character=" + get_character + ")";
    }

    #region implemented abstract members of IDLiteBase

    /// <summary>
    /// Calls Serialize() on both characters, so both must be non-null or a NullReferenceException
    /// is thrown.
    /// </summary>
    public override Dictionary<string, object> Serialize() {
      return new Dictionary<string, object>() {
        {"my_character", my_character.Serialize()},
        {"get_character", get_character.Serialize()}
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    public void Serialize(MemoryStream ms) {
      // The IPhotonSerializable cast selects the nested-object Write overload. Deserialize reads
      // the objects back with ReadClass in the same order, my_character before get_character.
      PhotonSerializeUtil.Write(ms, (IPhotonSerializable)my_character);
      PhotonSerializeUtil.Write(ms, (IPhotonSerializable)get_character);
    }

    public void Deserialize(MemoryStream ms) {
      my_character = PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
      get_character = PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
    }

    #endregion
  }
}
