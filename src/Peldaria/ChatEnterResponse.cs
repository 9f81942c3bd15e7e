/*
 * Returns a world_channel_id string, kept as a string in both the dictionary form and the stream
 * form.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ChatEnterResponse : IDLiteBase, IPhotonSerializable {
			
		public string world_channel_id;

		public ChatEnterResponse () {
		}

		public ChatEnterResponse (string world_channel_id){
			this.world_channel_id = world_channel_id;
		}
		
		public ChatEnterResponse(IDictionary dict) : base(dict) {
			// The value passes through ParseString, and the stream form writes and reads exactly
			// this one string.
			this.world_channel_id = ParseString(GetItem(dict, "world_channel_id"));
		}
		
		public override string ToString () {
    		return "ChatEnterResponse(world_channel_id=" + this.world_channel_id + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"world_channel_id", this.world_channel_id},
			};
		}

		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, this.world_channel_id);
		}

		/// <summary>
		/// Reads back the sole string written by Serialize(MemoryStream).
		/// </summary>
		public void Deserialize(MemoryStream ms) {
			this.world_channel_id = PhotonSerializeUtil.ReadString(ms);
		}
	}
}
