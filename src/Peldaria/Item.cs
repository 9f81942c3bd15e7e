using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
    // @generated auto code
    [Serializable]
    public class ItemListResponse : IDLiteBase, IPhotonSerializable
    {
        public List<PersonItem> items;

        public ItemListResponse()
        {
        }

        public ItemListResponse(List<PersonItem> items)
        {
            this.items = items;
        }

        public ItemListResponse(IDictionary dict) : base(dict)
        {
            this.items = IDLiteBase.GetList(dict, "items", o => new PersonItem((IDictionary)(o)));
        }

        public override string ToString()
        {
            return "ItemListResponse(items=" + items + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"items", IDLiteBase.SerializeList(this.items)}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList(ms, items);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.items = PhotonSerializeUtil.ReadClassList<PersonItem>(ms);

        }

    }

    // @generated auto code
    [Serializable]
    public class ItemSellResponse : IDLiteBase, IPhotonSerializable
    {
        public int current_coin;

        public ItemSellResponse()
        {
        }

        public ItemSellResponse(int current_coin)
        {
            this.current_coin = current_coin;
        }

        public ItemSellResponse(IDictionary dict) : base(dict)
        {
            this.current_coin = ParseInt(IDLiteBase.GetItem(dict, "current_coin"));
        }

        public override string ToString()
        {
            return "ItemSellResponse(current_coin=" + current_coin + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"current_coin", this.current_coin}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, current_coin);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.current_coin = PhotonSerializeUtil.ReadInt(ms);

        }

    }

    // @generated auto code
    [Serializable]
    public class ItemRate : IDLiteBase, IPhotonSerializable
    {
        public int item_m_id;
        public int rate;

        public ItemRate()
        {
        }

        public ItemRate(int item_m_id, int rate)
        {
            this.item_m_id = item_m_id;
            this.rate = rate;
        }

        public ItemRate(IDictionary dict)
        {
            this.item_m_id = ParseInt(IDLiteBase.GetItem(dict, "item_m_id"));
            this.rate = ParseInt(IDLiteBase.GetItem(dict, "rate"));
        }

        public override string ToString()
        {
            return "ItemRate(item_m_id=" + item_m_id + ", rate=" + rate + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"item_m_id", this.item_m_id}, {"rate", this.rate}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, item_m_id);
            PhotonSerializeUtil.Write(ms, rate);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.item_m_id = PhotonSerializeUtil.ReadInt(ms);
            this.rate = PhotonSerializeUtil.ReadInt(ms);

        }

    }

}
