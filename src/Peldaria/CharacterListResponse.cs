/*
 * Holds a PersonCharacter list and moves it between two forms. The dictionary constructor wraps
 * each nested dictionary under "characters", Serialize() rebuilds that entry with
 * IDLiteBase.SerializeList, and the stream methods use the class-list helpers.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class CharacterListResponse : IDLiteBase, IPhotonSerializable {
			
		public List<PersonCharacter> characters;

		public CharacterListResponse () {
		}

		public CharacterListResponse (List<PersonCharacter> characters){
			this.characters = characters;
		}
		
		public CharacterListResponse(IDictionary dict) : base(dict) {
			this.characters = GetList<PersonCharacter>(dict, "characters", o => new PersonCharacter((IDictionary) o));
		}
		
		public override string ToString () {
    		return "CharacterListResponse(characters=" + this.characters + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"characters", IDLiteBase.SerializeList(this.characters)},
			};
		}

		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.WriteClassList(ms, this.characters);
		}

		public void Deserialize(MemoryStream ms) {
			// Reading must match the single list written by Serialize(MemoryStream), because no
			// other data follows it.
			this.characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
		}
	}
}
