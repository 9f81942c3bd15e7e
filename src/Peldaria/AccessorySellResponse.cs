/*
 * Carries a single current_coin value in two interchangeable forms: a string-keyed dictionary read
 * by the IDictionary constructor and written by Serialize(), and a binary MemoryStream form
 * written and read through PhotonSerializeUtil.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class AccessorySellResponse : IDLiteBase, IPhotonSerializable {
			
		public int current_coin;

		public AccessorySellResponse () {
		}

		public AccessorySellResponse (int current_coin){
			this.current_coin = current_coin;
		}
		
		public AccessorySellResponse(IDictionary dict) : base(dict) {
			this.current_coin = ParseInt(GetItem(dict, "current_coin"));
		}
		
		public override string ToString () {
    		return "AccessorySellResponse(current_coin=" + this.current_coin + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"current_coin", this.current_coin},
			};
		}

		/// <summary>
		/// Writes only current_coin, so Deserialize must read back exactly one int and nothing
		/// else.
		/// </summary>
		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, this.current_coin);
		}

		public void Deserialize(MemoryStream ms) {
			this.current_coin = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
