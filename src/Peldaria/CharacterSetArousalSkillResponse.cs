/*
 * Returns a single PersonCharacter, stored under "character" in dictionary form and as one class
 * value in stream form.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class CharacterSetArousalSkillResponse : IDLiteBase, IPhotonSerializable {
			
		public PersonCharacter character;

		public CharacterSetArousalSkillResponse () {
		}

		public CharacterSetArousalSkillResponse (PersonCharacter character){
			this.character = character;
		}
		
		public CharacterSetArousalSkillResponse(IDictionary dict) : base(dict) {
			// There is no null check: the "character" entry is cast and wrapped directly, and
			// Serialize() later calls character.Serialize(), so both paths need a present
			// character.
			this.character = new PersonCharacter((IDictionary) GetItem(dict, "character"));
		}
		
		public override string ToString () {
    		return "CharacterSetArousalSkillResponse(character=" + this.character + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"character", this.character.Serialize()},
			};
		}

		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, this.character);
		}

		public void Deserialize(MemoryStream ms) {
			this.character = PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
		}
	}
}
