/*
 * Describes a purchasable product by id, price, amount, name and a long release_end, in dictionary
 * and binary form. The Name property offers a translated name, while every serialized form keeps
 * the raw name field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class Product : IDLiteBase, IPhotonSerializable {

        public string product_id;
        public int price;
        public int amount;
        public string name;
        /// <summary>
        /// Held as long, and written and read with the long overloads; changing the type means
        /// changing both binary methods.
        /// </summary>
        public long release_end;

        public Product() {
        }

        public Product(string product_id, int price, int amount, string name, long release_end) {
            this.product_id = product_id;
            this.price = price;
            this.amount = amount;
            this.name = name;
            this.release_end = release_end;
        }

        public Product(IDictionary dict) {
            // Strings go through ParseString and release_end through ParseLong, so each key is
            // converted to its own field type.
            product_id = ParseString(GetItem(dict, "product_id"));
            price = ParseInt(GetItem(dict, "price"));
            amount = ParseInt(GetItem(dict, "amount"));
            name = ParseString(GetItem(dict, "name"));
            release_end = ParseLong(GetItem(dict, "release_end"));
        }

        public override string ToString() {
            return "Product(product_id=" + product_id + ", price=" + price + ", amount=" + amount + ", name=" + name + ", release_end=" + release_end + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "product_id", product_id },
                { "price", price },
                { "amount", amount },
                { "name", name },
                { "release_end", release_end },
            };
        }

        /// <summary>
        /// The write order is product_id, price, amount, name, release_end. Deserialize reads
        /// strings and ints in that exact sequence, so two ints or two strings swapped on one side
        /// only would go unnoticed.
        /// </summary>
        public void Serialize(MemoryStream ms) {
            PhotonSerializeUtil.Write(ms, product_id);
            PhotonSerializeUtil.Write(ms, price);
            PhotonSerializeUtil.Write(ms, amount);
            PhotonSerializeUtil.Write(ms, name);
            PhotonSerializeUtil.Write(ms, release_end);
        }

        public void Deserialize(MemoryStream ms) {
            product_id = PhotonSerializeUtil.ReadString(ms);
            price = PhotonSerializeUtil.ReadInt(ms);
            amount = PhotonSerializeUtil.ReadInt(ms);
            name = PhotonSerializeUtil.ReadString(ms);
            release_end = PhotonSerializeUtil.ReadLong(ms);
        }

        /// <summary>
        /// Looks up the stored name with Localizer.Translate each time it is read. Nothing is
        /// cached, and the field itself is left untranslated.
        /// </summary>
        public string Name {
            get {
                return Localizer.Translate(name);
            }
        }

    }

}
