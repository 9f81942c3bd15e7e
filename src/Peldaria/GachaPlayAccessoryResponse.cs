/*
 * Holds a list of PersonAccessory objects and a separate list of long ids, and converts both
 * between a dictionary, a MemoryStream and a debug string. The two lists are independent: nothing
 * here ties an id to an entry in the accessory list.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Gacha play accessoryレスポンス
    /// </summary>
    [System.Serializable]
    public class GachaPlayAccessoryResponse : IDLiteBase, IPhotonSerializable
    {
        public List<PersonAccessory> accessories;
        public List<long> new_accessory_ids;

        public GachaPlayAccessoryResponse()
        {

        }

        public GachaPlayAccessoryResponse(List<PersonAccessory> accessories, List<long> new_accessory_ids)
        {
            this.accessories = accessories;
            this.new_accessory_ids = new_accessory_ids;
        }

        /// <summary>
        /// Passes dict to the base constructor, then builds accessories with the PersonAccessory
        /// dictionary constructor and parses each new_accessory_ids element with ParseLong.
        /// </summary>
        public GachaPlayAccessoryResponse(System.Collections.IDictionary dict) : base(dict)
        {
            this.accessories = IDLiteBase.GetList(dict, "accessories",
                (o) => new PersonAccessory((System.Collections.IDictionary)o));
            this.new_accessory_ids = IDLiteBase.GetList(dict, "new_accessory_ids",
                (o) => ParseLong(o));
        }

        public override string ToString()
        {
            return "GachaPlayAccessoryResponse(" +
                "accessories=" + accessories +
                ", new_accessory_ids=" + new_accessory_ids +
                ")";
        }

        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            // new_accessory_ids goes into the dictionary as the same List<long> instance, not a
            // copy, while accessories is rebuilt as dictionaries.
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "accessories", IDLiteBase.SerializeList(this.accessories) },
            { "new_accessory_ids", this.new_accessory_ids },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // The class list is written first and the value list second; Deserialize reads them in
            // this order.
            PhotonSerializeUtil.WriteClassList<PersonAccessory>(ms, this.accessories);
            PhotonSerializeUtil.WriteValueList<long>(ms, this.new_accessory_ids);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.accessories = PhotonSerializeUtil.ReadClassList<PersonAccessory>(ms);
            this.new_accessory_ids = PhotonSerializeUtil.ReadValueList<long>(ms);
        }

    }
}
