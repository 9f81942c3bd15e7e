/*
 * Returns an updated PersonCharacter, an optional PersonAccessory in master_bonus, and an int
 * remain_stone. The character is required in both forms, while master_bonus may be absent. The
 * dictionary paths test master_bonus for null, and the stream path hands it straight to
 * PhotonSerializeUtil.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class CharacterAddExpByStoneResponse : IDLiteBase, IPhotonSerializable {
			
		public PersonCharacter character;
		public PersonAccessory master_bonus;
		public int remain_stone;

		public CharacterAddExpByStoneResponse () {
		}

		public CharacterAddExpByStoneResponse (PersonCharacter character, PersonAccessory master_bonus, int remain_stone){
			this.character = character;
			this.master_bonus = master_bonus;
			this.remain_stone = remain_stone;
		}
		
		public CharacterAddExpByStoneResponse(IDictionary dict) : base(dict) {
			this.character = new PersonCharacter((IDictionary) GetItem(dict, "character"));
			// GetItem is called twice here, and a null entry leaves master_bonus null instead of
			// wrapping a missing dictionary.
			this.master_bonus = GetItem(dict, "master_bonus") == null ? null : new PersonAccessory((IDictionary) GetItem(dict, "master_bonus"));
			this.remain_stone = ParseInt(GetItem(dict, "remain_stone"));
		}
		
		public override string ToString () {
    		return "CharacterAddExpByStoneResponse(character=" + this.character + ", master_bonus=" + this.master_bonus + ", remain_stone=" + this.remain_stone + ")";
		}

		public override Dictionary<string, object> Serialize() {
			// character must be non-null here, because its Serialize() is called without a check,
			// unlike master_bonus.
			return new Dictionary<string, object>{
				{"character", this.character.Serialize()},
				{"master_bonus", this.master_bonus == null ? null : this.master_bonus.Serialize()},
				{"remain_stone", this.remain_stone},
			};
		}

		/// <summary>
		/// Writes character, then master_bonus, then remain_stone, and Deserialize reads them in
		/// that same order.
		/// </summary>
		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, this.character);
			PhotonSerializeUtil.Write(ms, this.master_bonus);
			PhotonSerializeUtil.Write(ms, this.remain_stone);
		}

		public void Deserialize(MemoryStream ms) {
			this.character = PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
			this.master_bonus = PhotonSerializeUtil.ReadClass<PersonAccessory>(ms);
			this.remain_stone = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
