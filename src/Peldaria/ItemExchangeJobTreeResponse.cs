/*
 * Holds one PersonCharacter and one ExchangeShop, and converts the pair between a dictionary, a
 * MemoryStream and a debug string. It delegates each nested object to its own type's constructor
 * or serializer.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Item exchange job treeレスポンス
    /// </summary>
    [System.Serializable]
    public class ItemExchangeJobTreeResponse : IDLiteBase, IPhotonSerializable
    {
        public PersonCharacter character;
        public ExchangeShop shop;

        public ItemExchangeJobTreeResponse()
        {

        }

        public ItemExchangeJobTreeResponse(PersonCharacter character, ExchangeShop shop)
        {
            this.character = character;
            this.shop = shop;
        }

        public ItemExchangeJobTreeResponse(System.Collections.IDictionary dict) : base(dict)
        {
            // After the base constructor has received the whole dict, casts each nested entry to
            // IDictionary and passes it to that type's dictionary constructor.
            this.character = new PersonCharacter((System.Collections.IDictionary)IDLiteBase.GetItem(dict, "character"));
            this.shop = new ExchangeShop((System.Collections.IDictionary)IDLiteBase.GetItem(dict, "shop"));
        }

        public override string ToString()
        {
            return "ItemExchangeJobTreeResponse(" +
                "character=" + character +
                ", shop=" + shop +
                ")";
        }

        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            // character and shop are expanded with their own Serialize, so both must be non-null
            // or the call throws NullReferenceException.
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "character", this.character.Serialize() },
            { "shop", this.shop.Serialize() },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // The character is written first, then the shop; Deserialize reads them with ReadClass
            // in the same order.
            PhotonSerializeUtil.Write(ms, this.character);
            PhotonSerializeUtil.Write(ms, this.shop);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.character = PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
            this.shop = PhotonSerializeUtil.ReadClass<ExchangeShop>(ms);
        }

    }
}
