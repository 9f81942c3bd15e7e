/*
 * Wraps the PrivatePerson returned after a stamina recovery and converts it to and from a
 * dictionary under the "person" key, or to and from a stream as a single nested object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PersonRecoveryStaminaResponse : IDLiteBase, IPhotonSerializable {

        public PrivatePerson person;

        public PersonRecoveryStaminaResponse() {
        }

        public PersonRecoveryStaminaResponse(PrivatePerson person) {
            this.person = person;
        }

        public PersonRecoveryStaminaResponse(IDictionary dict) : base(dict) {
            // The "person" value must be a dictionary, or the cast throws.
            person = new PrivatePerson((IDictionary)GetItem(dict, "person"));
        }

        public override string ToString() {
            return "PersonRecoveryStaminaResponse(person=" + person + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "person", person.Serialize() },
            };
        }

        public void Serialize(MemoryStream ms) {
            PhotonSerializeUtil.Write(ms, person);
        }

        public void Deserialize(MemoryStream ms) {
            person = PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
        }

    }

}
