/*
 * Holds the list of PersonPresent entries for a present list and converts it to and from a
 * dictionary under "presents", or to and from a stream as a single class list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PresentListResponse : IDLiteBase, IPhotonSerializable {

        public System.Collections.Generic.List<PersonPresent> presents;

        public PresentListResponse() {
        }

        public PresentListResponse(System.Collections.Generic.List<PersonPresent> presents) {
            this.presents = presents;
        }

        public PresentListResponse(IDictionary dict) : base(dict) {
            // Each list element is cast to IDictionary and built with PersonPresent's constructor.
            presents = GetList(dict, "presents", o => new PersonPresent((IDictionary)o));
        }

        public override string ToString() {
            return "PresentListResponse(presents=" + presents + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "presents", SerializeList(presents) },
            };
        }

        public void Serialize(MemoryStream ms) {
            PhotonSerializeUtil.WriteClassList(ms, presents);
        }

        /// <summary>
        /// The stream holds only this one list, so Deserialize consumes the whole payload
        /// Serialize(MemoryStream) wrote.
        /// </summary>
        public void Deserialize(MemoryStream ms) {
            presents = PhotonSerializeUtil.ReadClassList<PersonPresent>(ms);
        }

    }

}
