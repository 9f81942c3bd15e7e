/*
 * Represents a reply that carries no fields. Its dictionary form is empty, and its stream form
 * takes zero bytes because Serialize and Deserialize touch nothing.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class AccountTransferResponse : IDLiteBase, IPhotonSerializable {
		
		public AccountTransferResponse () {
		}
		
		public AccountTransferResponse(IDictionary dict) : base(dict) {
		}
		
		public override string ToString () {
    		return "AccountTransferResponse()";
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
