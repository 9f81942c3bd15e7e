/*
 * Returns a job tree held as an untyped dictionary, together with a PersonCharacter. Here the job
 * tree is not converted into typed objects. The dictionary form stores the same IDictionary
 * reference, and the stream form uses PhotonSerializeUtil's dictionary write and ReadDictionary.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class CharacterJobTreeResponse : IDLiteBase, IPhotonSerializable {
			
		public IDictionary job_tree_dict;
		public PersonCharacter character;

		public CharacterJobTreeResponse () {
		}

		public CharacterJobTreeResponse (IDictionary job_tree_dict, PersonCharacter character){
			this.job_tree_dict = job_tree_dict;
			this.character = character;
		}
		
		public CharacterJobTreeResponse(IDictionary dict) : base(dict) {
			// The cast requires the job_tree_dict entry to be an IDictionary or null, and the
			// field keeps that same reference.
			this.job_tree_dict = (IDictionary) GetItem(dict, "job_tree_dict");
			this.character = new PersonCharacter((IDictionary) GetItem(dict, "character"));
		}
		
		public override string ToString () {
    		return "CharacterJobTreeResponse(job_tree_dict=" + this.job_tree_dict + ", character=" + this.character + ")";
		}

		public override Dictionary<string, object> Serialize() {
			// character must be set before this call, since character.Serialize() is invoked
			// without a null check.
			return new Dictionary<string, object>{
				{"job_tree_dict", this.job_tree_dict},
				{"character", this.character.Serialize()},
			};
		}

		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, this.job_tree_dict);
			PhotonSerializeUtil.Write(ms, this.character);
		}

		public void Deserialize(MemoryStream ms) {
			this.job_tree_dict = PhotonSerializeUtil.ReadDictionary(ms);
			this.character = PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
		}
	}
}
