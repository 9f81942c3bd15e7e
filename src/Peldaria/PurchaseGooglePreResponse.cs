/*
 * Carries a single payload string from a PurchaseGooglePre call. It round-trips through the
 * dictionary key "payload" or as one string in the stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PurchaseGooglePreResponse : IDLiteBase, IPhotonSerializable {

        public string payload;

        public PurchaseGooglePreResponse() {
        }

        public PurchaseGooglePreResponse(string payload) {
            this.payload = payload;
        }

        public PurchaseGooglePreResponse(IDictionary dict) : base(dict) {
            // The value is read through ParseString, the same path Product uses for its string
            // fields.
            payload = ParseString(GetItem(dict, "payload"));
        }

        public override string ToString() {
            return "PurchaseGooglePreResponse(payload=" + payload + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "payload", payload },
            };
        }

        public void Serialize(MemoryStream ms) {
            // A single string is the entire binary body.
            PhotonSerializeUtil.Write(ms, payload);
        }

        public void Deserialize(MemoryStream ms) {
            payload = PhotonSerializeUtil.ReadString(ms);
        }

    }

}
