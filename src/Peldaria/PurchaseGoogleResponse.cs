/*
 * Holds the PrivatePerson me returned from a PurchaseGoogle call, in the same shape as
 * PurchaseAppleResponse: the "me" key in a dictionary, or one nested class in a stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PurchaseGoogleResponse : IDLiteBase, IPhotonSerializable {

        public PrivatePerson me;

        public PurchaseGoogleResponse() {
        }

        public PurchaseGoogleResponse(PrivatePerson me) {
            this.me = me;
        }

        public PurchaseGoogleResponse(IDictionary dict) : base(dict) {
            // A non-dictionary "me" value makes this cast throw.
            me = new PrivatePerson((IDictionary)GetItem(dict, "me"));
        }

        public override string ToString() {
            return "PurchaseGoogleResponse(me=" + me + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "me", me.Serialize() },
            };
        }

        public void Serialize(MemoryStream ms) {
            PhotonSerializeUtil.Write(ms, me);
        }

        public void Deserialize(MemoryStream ms) {
            me = PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
        }

    }

}
