using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
    // @generated auto code
    [Serializable]
    public class ItemExchangeListResponse : IDLiteBase, IPhotonSerializable
    {
        public List<ExchangeShop> shop_list;

        public ItemExchangeListResponse()
        {
        }

        public ItemExchangeListResponse(List<ExchangeShop> shop_list)
        {
            this.shop_list = shop_list;
        }

        public ItemExchangeListResponse(IDictionary dict) : base(dict)
        {
            this.shop_list = IDLiteBase.GetList(dict, "shop_list", o => new ExchangeShop((IDictionary)(o)));

        }

        public override string ToString()
        {
            return "ItemExchangeListResponse(shop_list=" + shop_list + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"shop_list", IDLiteBase.SerializeList(this.shop_list)}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList(ms, shop_list);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.shop_list = PhotonSerializeUtil.ReadClassList<ExchangeShop>(ms);

        }

    }

    // @generated auto code
    [Serializable]
    public class ItemExchangeResponse : IDLiteBase, IPhotonSerializable
    {
        public List<PersonItem> items;
        public ExchangeShop shop;

        public ItemExchangeResponse()
        {
        }

        public ItemExchangeResponse(List<PersonItem> items, ExchangeShop shop)
        {
            this.items = items;
            this.shop = shop;
        }

        public ItemExchangeResponse(IDictionary dict) : base(dict)
        {
            this.items = IDLiteBase.GetList(dict, "items", o => new PersonItem((IDictionary)(o)));
            this.shop = new ExchangeShop((IDictionary)IDLiteBase.GetItem(dict, "shop"));
        }

        public override string ToString()
        {
            return "ItemExchangeResponse(items=" + items + ", shop=" + shop + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"items", IDLiteBase.SerializeList(this.items)}, {"shop", this.shop.Serialize()}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList(ms, items);
            PhotonSerializeUtil.Write(ms, shop);
        }

        public void Deserialize(MemoryStream ms)
        {
            this.items = PhotonSerializeUtil.ReadClassList<PersonItem>(ms);
            this.shop = PhotonSerializeUtil.ReadClass<ExchangeShop>(ms);
        }

    }

}
