/*
 * Holds no data: its dictionary form is an empty dictionary and its stream methods write and read
 * nothing, so the type only marks that this reply arrived.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class AccountCreateResponse : IDLiteBase, IPhotonSerializable {
		
		public AccountCreateResponse () {
		}
		
		public AccountCreateResponse(IDictionary dict) : base(dict) {
		}
		
		public override string ToString () {
    		return "AccountCreateResponse()";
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
