/*
 * Carries what opening a present hands back: lists of PersonItem and PersonCharacter and the
 * updated PrivatePerson. The dictionary form keys these as "items", "characters" and "person",
 * with lists going through SerializeList and the person through its own Serialize(). The binary
 * form has no names, so the order items, characters, person is the contract between
 * Serialize(MemoryStream) and Deserialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PresentOpenResponse : IDLiteBase, IPhotonSerializable {

        public System.Collections.Generic.List<PersonItem> items;
        public System.Collections.Generic.List<PersonCharacter> characters;
        public PrivatePerson person;

        public PresentOpenResponse() {
        }

        public PresentOpenResponse(System.Collections.Generic.List<PersonItem> items, System.Collections.Generic.List<PersonCharacter> characters, PrivatePerson person) {
            this.items = items;
            this.characters = characters;
            this.person = person;
        }

        public PresentOpenResponse(IDictionary dict) : base(dict) {
            items = GetList(dict, "items", o => new PersonItem((IDictionary)o));
            characters = GetList(dict, "characters", o => new PersonCharacter((IDictionary)o));
            // "person" must hold a dictionary for the cast; the two lists are built element by
            // element first.
            person = new PrivatePerson((IDictionary)GetItem(dict, "person"));
        }

        public override string ToString() {
            return "PresentOpenResponse(items=" + items + ", characters=" + characters + ", person=" + person + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "items", SerializeList(items) },
                { "characters", SerializeList(characters) },
                { "person", person.Serialize() },
            };
        }

        public void Serialize(MemoryStream ms) {
            PhotonSerializeUtil.WriteClassList(ms, items);
            PhotonSerializeUtil.WriteClassList(ms, characters);
            PhotonSerializeUtil.Write(ms, person);
        }

        public void Deserialize(MemoryStream ms) {
            items = PhotonSerializeUtil.ReadClassList<PersonItem>(ms);
            characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
            // Reading person before the lists would misread the stream, because both methods rely
            // on the same position order.
            person = PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
        }

    }

}
