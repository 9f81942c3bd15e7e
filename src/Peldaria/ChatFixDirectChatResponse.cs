/*
 * Stands for a reply with no data. Both serialization forms are empty: its dictionary has no
 * entries, and reading it consumes nothing from the stream.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ChatFixDirectChatResponse : IDLiteBase, IPhotonSerializable {
		
		public ChatFixDirectChatResponse () {
		}
		
		public ChatFixDirectChatResponse(IDictionary dict) : base(dict) {
		}
		
		public override string ToString () {
    		return "ChatFixDirectChatResponse()";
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
