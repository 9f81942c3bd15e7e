/*
 * Marks a reply with no payload: Serialize() yields an empty dictionary, and both stream methods
 * leave the MemoryStream position unchanged, so nothing of this type appears when the stream is
 * read.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class CancelTransferResponse : IDLiteBase, IPhotonSerializable {
		
		public CancelTransferResponse () {
		}
		
		public CancelTransferResponse(IDictionary dict) : base(dict) {
		}
		
		public override string ToString () {
    		return "CancelTransferResponse()";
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
