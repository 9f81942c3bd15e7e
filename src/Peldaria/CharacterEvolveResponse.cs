/*
 * Acknowledges a reply with no payload. The dictionary constructor only forwards to the base,
 * Serialize() returns an empty dictionary, and the stream methods neither write nor read.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class CharacterEvolveResponse : IDLiteBase, IPhotonSerializable {
		
		public CharacterEvolveResponse () {
		}
		
		public CharacterEvolveResponse(IDictionary dict) : base(dict) {
		}
		
		public override string ToString () {
    		return "CharacterEvolveResponse()";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
			};
		}

		public void Serialize(MemoryStream ms) {
		}

		public void Deserialize(MemoryStream ms) {
		}
	}
}
