/*
 * A response with no data. It becomes an empty dictionary, writes no bytes, and reads none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PurchaseSetAdultResponse : IDLiteBase, IPhotonSerializable {

        public PurchaseSetAdultResponse() {
        }

        public PurchaseSetAdultResponse(IDictionary dict) : base(dict) {
        }

        public override string ToString() {
            return "PurchaseSetAdultResponse()";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
            };
        }

        /// <summary>
        /// Writes nothing, the counterpart of the empty Deserialize below.
        /// </summary>
        public void Serialize(MemoryStream ms) {
        }

        public void Deserialize(MemoryStream ms) {
        }

    }

}
