/*
 * An empty response body. It serializes to an empty dictionary and to no bytes, and Deserialize
 * consumes nothing from the stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PersonUpdateProfileResponse : IDLiteBase, IPhotonSerializable {

        public PersonUpdateProfileResponse() {
        }

        public PersonUpdateProfileResponse(IDictionary dict) : base(dict) {
        }

        public override string ToString() {
            return "PersonUpdateProfileResponse()";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
            };
        }

        /// <summary>
        /// With no fields there is nothing to write, and the reader expects nothing either.
        /// </summary>
        public void Serialize(MemoryStream ms) {
        }

        public void Deserialize(MemoryStream ms) {
        }

    }

}
