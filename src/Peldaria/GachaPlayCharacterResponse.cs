/*
 * Holds two lists of PersonCharacter, my_characters and get_characters, and converts them between
 * a dictionary, a MemoryStream and a debug string. Both lists have the same element type, so the
 * stream format tells them apart only by position: the first list written is read back as
 * my_characters.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Gacha play characterレスポンス
    /// </summary>
    [System.Serializable]
    public class GachaPlayCharacterResponse : IDLiteBase, IPhotonSerializable
    {
        public List<PersonCharacter> my_characters;
        public List<PersonCharacter> get_characters;

        public GachaPlayCharacterResponse()
        {

        }

        public GachaPlayCharacterResponse(List<PersonCharacter> my_characters, List<PersonCharacter> get_characters)
        {
            this.my_characters = my_characters;
            this.get_characters = get_characters;
        }

        /// <summary>
        /// Both lists are built the same way, after the base constructor has received the whole
        /// dict. Each element is cast to IDictionary and passed to the PersonCharacter dictionary
        /// constructor.
        /// </summary>
        public GachaPlayCharacterResponse(System.Collections.IDictionary dict) : base(dict)
        {
            this.my_characters = IDLiteBase.GetList(dict, "my_characters",
                (o) => new PersonCharacter((System.Collections.IDictionary)o));
            this.get_characters = IDLiteBase.GetList(dict, "get_characters",
                (o) => new PersonCharacter((System.Collections.IDictionary)o));
        }

        public override string ToString()
        {
            return "GachaPlayCharacterResponse(" +
                "my_characters=" + my_characters +
                ", get_characters=" + get_characters +
                ")";
        }

        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "my_characters", IDLiteBase.SerializeList(this.my_characters) },
            { "get_characters", IDLiteBase.SerializeList(this.get_characters) },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // Swapping these two calls would not fail at runtime, since both are PersonCharacter
            // lists. It would silently exchange the lists on the reading side, so this order must
            // stay matched with Deserialize.
            PhotonSerializeUtil.WriteClassList<PersonCharacter>(ms, this.my_characters);
            PhotonSerializeUtil.WriteClassList<PersonCharacter>(ms, this.get_characters);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.my_characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
            this.get_characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
        }

    }
}
