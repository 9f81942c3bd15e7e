/*
 * Returns a list of DataLink entries and a bool, is_valid_rennoto_id. Each list element is built
 * from its own nested dictionary and written back through IDLiteBase.SerializeList. On the stream,
 * the list goes first and the bool follows.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class DataLinkStatusResponse : IDLiteBase, IPhotonSerializable {
			
		public List<DataLink> data_links;
		public bool is_valid_rennoto_id;

		public DataLinkStatusResponse () {
		}

		public DataLinkStatusResponse (List<DataLink> data_links, bool is_valid_rennoto_id){
			this.data_links = data_links;
			this.is_valid_rennoto_id = is_valid_rennoto_id;
		}
		
		public DataLinkStatusResponse(IDictionary dict) : base(dict) {
			// Each element is cast to IDictionary and passed to DataLink's dictionary constructor,
			// which converts service_type from an int.
			this.data_links = GetList<DataLink>(dict, "data_links", o => new DataLink((IDictionary) o));
			this.is_valid_rennoto_id = ParseBool(GetItem(dict, "is_valid_rennoto_id"));
		}
		
		public override string ToString () {
    		return "DataLinkStatusResponse(data_links=" + this.data_links + ", is_valid_rennoto_id=" + this.is_valid_rennoto_id + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"data_links", IDLiteBase.SerializeList(this.data_links)},
				{"is_valid_rennoto_id", this.is_valid_rennoto_id},
			};
		}

		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.WriteClassList(ms, this.data_links);
			PhotonSerializeUtil.Write(ms, this.is_valid_rennoto_id);
		}

		public void Deserialize(MemoryStream ms) {
			this.data_links = PhotonSerializeUtil.ReadClassList<DataLink>(ms);
			// Reading the bool before the list would misalign the stream, so this order must stay
			// matched with Serialize.
			this.is_valid_rennoto_id = PhotonSerializeUtil.ReadBool(ms);
		}
	}
}
