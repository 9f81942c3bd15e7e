/*
 * Holds the list of Product entries for purchase. Each element carries its own dictionary or
 * binary form, and this class handles that list under "product_list" or as one class list in the
 * stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class PurchaseProductListResponse : IDLiteBase, IPhotonSerializable {

        public System.Collections.Generic.List<Product> product_list;

        public PurchaseProductListResponse() {
        }

        public PurchaseProductListResponse(System.Collections.Generic.List<Product> product_list) {
            this.product_list = product_list;
        }

        public PurchaseProductListResponse(IDictionary dict) : base(dict) {
            // Every element must be a dictionary, which is passed to Product's IDictionary
            // constructor.
            product_list = GetList(dict, "product_list", o => new Product((IDictionary)o));
        }

        public override string ToString() {
            return "PurchaseProductListResponse(product_list=" + product_list + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "product_list", SerializeList(product_list) },
            };
        }

        public void Serialize(MemoryStream ms) {
            // Each Product writes its five fields in Product's own order, so this stream's layout
            // follows Product.Serialize(MemoryStream).
            PhotonSerializeUtil.WriteClassList(ms, product_list);
        }

        public void Deserialize(MemoryStream ms) {
            product_list = PhotonSerializeUtil.ReadClassList<Product>(ms);
        }

    }

}
