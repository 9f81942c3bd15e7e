/*
 * An empty response. Converting it yields an empty dictionary or zero stream bytes, and reading it
 * leaves the stream untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PersonUpdateSettingResponse : IDLiteBase, IPhotonSerializable {

        public PersonUpdateSettingResponse() {
        }

        public PersonUpdateSettingResponse(IDictionary dict) : base(dict) {
        }

        public override string ToString() {
            return "PersonUpdateSettingResponse()";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
            };
        }

        public void Serialize(MemoryStream ms) {
        }

        /// <summary>
        /// Reads no bytes, matching Serialize(MemoryStream), which writes none.
        /// </summary>
        public void Deserialize(MemoryStream ms) {
        }

    }

}
