/*
 * Bundles two stone counts, a per-entry StoneDetail list, and a URL and token string into one
 * reply. The dictionary constructor builds each list element from its own nested dictionary, and
 * Serialize() turns the list back through IDLiteBase.SerializeList. The stream methods write and
 * read the five fields in one fixed order.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class AccountRefundResponse : IDLiteBase, IPhotonSerializable {
			
		public List<StoneDetail> details;
		public int free_stone;
		public int purchased_stone;
		public string refund_url;
		public string refund_token;

		public AccountRefundResponse () {
		}

		public AccountRefundResponse (List<StoneDetail> details, int free_stone, int purchased_stone, string refund_url, string refund_token){
			this.details = details;
			this.free_stone = free_stone;
			this.purchased_stone = purchased_stone;
			this.refund_url = refund_url;
			this.refund_token = refund_token;
		}
		
		public AccountRefundResponse(IDictionary dict) : base(dict) {
			// Each raw list element is cast to IDictionary and wrapped in a new StoneDetail, so an
			// element of any other shape makes the cast throw InvalidCastException.
			this.details = GetList<StoneDetail>(dict, "details", o => new StoneDetail((IDictionary) o));
			this.free_stone = ParseInt(GetItem(dict, "free_stone"));
			this.purchased_stone = ParseInt(GetItem(dict, "purchased_stone"));
			this.refund_url = ParseString(GetItem(dict, "refund_url"));
			this.refund_token = ParseString(GetItem(dict, "refund_token"));
		}
		
		public override string ToString () {
    		// Concatenating details gives the List type name rather than its StoneDetail entries.
    		return "AccountRefundResponse(details=" + this.details + ", free_stone=" + this.free_stone + ", purchased_stone=" + this.purchased_stone + ", refund_url=" + this.refund_url + ", refund_token=" + this.refund_token + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"details", IDLiteBase.SerializeList(this.details)},
				{"free_stone", this.free_stone},
				{"purchased_stone", this.purchased_stone},
				{"refund_url", this.refund_url},
				{"refund_token", this.refund_token},
			};
		}

		/// <summary>
		/// Field order here is the wire format: Deserialize reads the list, two ints, then two
		/// strings, and reordering either side misaligns every later field.
		/// </summary>
		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.WriteClassList(ms, this.details);
			PhotonSerializeUtil.Write(ms, this.free_stone);
			PhotonSerializeUtil.Write(ms, this.purchased_stone);
			PhotonSerializeUtil.Write(ms, this.refund_url);
			PhotonSerializeUtil.Write(ms, this.refund_token);
		}

		public void Deserialize(MemoryStream ms) {
			this.details = PhotonSerializeUtil.ReadClassList<StoneDetail>(ms);
			this.free_stone = PhotonSerializeUtil.ReadInt(ms);
			this.purchased_stone = PhotonSerializeUtil.ReadInt(ms);
			this.refund_url = PhotonSerializeUtil.ReadString(ms);
			this.refund_token = PhotonSerializeUtil.ReadString(ms);
		}
	}
}
