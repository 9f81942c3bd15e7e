/*
 * Wraps one integer, character_stack_id, moving it between a dictionary entry and a single int on
 * the stream.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ExternalJobTree : IDLiteBase, IPhotonSerializable {
		
		public int character_stack_id;

		public ExternalJobTree () {
		}
		
		public ExternalJobTree (int character_stack_id){
			this.character_stack_id = character_stack_id;
		}
		
		/// <summary>
		/// Unlike the response types, this constructor does not forward dict to a base constructor,
		/// and it only reads character_stack_id through ParseInt.
		/// </summary>
		public ExternalJobTree(IDictionary dict) {
			this.character_stack_id = ParseInt(GetItem(dict, "character_stack_id"));
		}
		
		public override string ToString () {
    		return "ExternalJobTree(character_stack_id=" + this.character_stack_id + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"character_stack_id", this.character_stack_id},
			};
		}

		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, this.character_stack_id);
		}

		/// <summary>
		/// Reads the one int that Serialize(MemoryStream) wrote.
		/// </summary>
		public void Deserialize(MemoryStream ms) {
			this.character_stack_id = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
