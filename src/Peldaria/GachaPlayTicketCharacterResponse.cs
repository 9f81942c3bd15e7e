/*
 * Holds two PersonCharacter lists and a list of PersonItem, and converts them between a
 * dictionary, a MemoryStream and a debug string. It has the same two character lists as
 * GachaPlayCharacterResponse plus the items list. Each format handles the three in the order
 * my_characters, get_characters, items.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Gacha play ticket characterレスポンス
    /// </summary>
    [System.Serializable]
    public class GachaPlayTicketCharacterResponse : IDLiteBase, IPhotonSerializable
    {
        public List<PersonCharacter> my_characters;
        public List<PersonCharacter> get_characters;
        public List<PersonItem> items;

        public GachaPlayTicketCharacterResponse()
        {

        }

        public GachaPlayTicketCharacterResponse(List<PersonCharacter> my_characters, List<PersonCharacter> get_characters, List<PersonItem> items)
        {
            this.my_characters = my_characters;
            this.get_characters = get_characters;
            this.items = items;
        }

        /// <summary>
        /// After passing dict to the base constructor, reads each of the three keys as a list.
        /// Every element is cast to IDictionary and given to the element type's dictionary
        /// constructor.
        /// </summary>
        public GachaPlayTicketCharacterResponse(System.Collections.IDictionary dict) : base(dict)
        {
            this.my_characters = IDLiteBase.GetList(dict, "my_characters",
                (o) => new PersonCharacter((System.Collections.IDictionary)o));
            this.get_characters = IDLiteBase.GetList(dict, "get_characters",
                (o) => new PersonCharacter((System.Collections.IDictionary)o));
            this.items = IDLiteBase.GetList(dict, "items",
                (o) => new PersonItem((System.Collections.IDictionary)o));
        }

        public override string ToString()
        {
            return "GachaPlayTicketCharacterResponse(" +
                "my_characters=" + my_characters +
                ", get_characters=" + get_characters +
                ", items=" + items +
                ")";
        }

        /// <summary>
        /// Turns every list back into dictionaries with IDLiteBase.SerializeList, so the result has
        /// the same shape the dictionary constructor reads.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "my_characters", IDLiteBase.SerializeList(this.my_characters) },
            { "get_characters", IDLiteBase.SerializeList(this.get_characters) },
            { "items", IDLiteBase.SerializeList(this.items) },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // The stream form is three class lists back to back with no names. The two character
            // lists share a type, so only this order, matched in Deserialize, keeps them apart.
            PhotonSerializeUtil.WriteClassList<PersonCharacter>(ms, this.my_characters);
            PhotonSerializeUtil.WriteClassList<PersonCharacter>(ms, this.get_characters);
            PhotonSerializeUtil.WriteClassList<PersonItem>(ms, this.items);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.my_characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
            this.get_characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
            this.items = PhotonSerializeUtil.ReadClassList<PersonItem>(ms);
        }

    }
}
