/*
 * Carries a list of PersonCharacter records. In the dictionary form, the "characters" entry is
 * built one element at a time from nested dictionaries. In the stream form, the list is written by
 * WriteClassList and read back by ReadClassList<PersonCharacter>.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class CharacterDetailResponse : IDLiteBase, IPhotonSerializable {
			
		public List<PersonCharacter> characters;

		public CharacterDetailResponse () {
		}

		public CharacterDetailResponse (List<PersonCharacter> characters){
			this.characters = characters;
		}
		
		public CharacterDetailResponse(IDictionary dict) : base(dict) {
			// Every element must be an IDictionary, since each one is cast before it is wrapped in
			// a PersonCharacter.
			this.characters = GetList<PersonCharacter>(dict, "characters", o => new PersonCharacter((IDictionary) o));
		}
		
		public override string ToString () {
    		return "CharacterDetailResponse(characters=" + this.characters + ")";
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
			this.characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
		}
	}
}
