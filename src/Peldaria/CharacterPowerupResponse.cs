/*
 * Reports a PersonCharacter, an optional PersonAccessory in master_bonus, and an int current_coin.
 * Both conversion paths keep the same three fields. The dictionary paths treat a null master_bonus
 * as absent, while character has no such guard and has to be present.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class CharacterPowerupResponse : IDLiteBase, IPhotonSerializable {
			
		public PersonCharacter character;
		public PersonAccessory master_bonus;
		public int current_coin;

		public CharacterPowerupResponse () {
		}

		public CharacterPowerupResponse (PersonCharacter character, PersonAccessory master_bonus, int current_coin){
			this.character = character;
			this.master_bonus = master_bonus;
			this.current_coin = current_coin;
		}
		
		public CharacterPowerupResponse(IDictionary dict) : base(dict) {
			this.character = new PersonCharacter((IDictionary) GetItem(dict, "character"));
			// A null master_bonus entry gives a null field rather than a PersonAccessory built
			// from null.
			this.master_bonus = GetItem(dict, "master_bonus") == null ? null : new PersonAccessory((IDictionary) GetItem(dict, "master_bonus"));
			this.current_coin = ParseInt(GetItem(dict, "current_coin"));
		}
		
		public override string ToString () {
    		return "CharacterPowerupResponse(character=" + this.character + ", master_bonus=" + this.master_bonus + ", current_coin=" + this.current_coin + ")";
		}

		/// <summary>
		/// Emits null for an absent master_bonus, so the dictionary constructor restores it as
		/// null.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"character", this.character.Serialize()},
				{"master_bonus", this.master_bonus == null ? null : this.master_bonus.Serialize()},
				{"current_coin", this.current_coin},
			};
		}

		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, this.character);
			PhotonSerializeUtil.Write(ms, this.master_bonus);
			PhotonSerializeUtil.Write(ms, this.current_coin);
		}

		/// <summary>
		/// Reads character, master_bonus and current_coin in the order Serialize wrote them.
		/// </summary>
		public void Deserialize(MemoryStream ms) {
			this.character = PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
			this.master_bonus = PhotonSerializeUtil.ReadClass<PersonAccessory>(ms);
			this.current_coin = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
