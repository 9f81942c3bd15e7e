/*
 * A response with no fields. Its dictionary form is empty and its binary form is zero bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PersonUpdateCommentResponse : IDLiteBase, IPhotonSerializable {

        public PersonUpdateCommentResponse() {
        }

        public PersonUpdateCommentResponse(IDictionary dict) : base(dict) {
        }

        public override string ToString() {
            return "PersonUpdateCommentResponse()";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
            };
        }

        /// <summary>
        /// Writes nothing, so the stream position is left where it was.
        /// </summary>
        public void Serialize(MemoryStream ms) {
        }

        public void Deserialize(MemoryStream ms) {
        }

    }

}
