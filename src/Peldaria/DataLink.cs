/*
 * Pairs a service_id string with a ServiceType. The enum travels as an integer. The dictionary
 * form stores (int) service_type and casts the parsed int back. The stream form writes it as
 * IConvertible and reads it with ReadEnum<ServiceType>.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class DataLink : IDLiteBase, IPhotonSerializable {
		
		public string service_id;
		public ServiceType service_type;

		public DataLink () {
		}
		
		public DataLink (string service_id, ServiceType service_type){
			this.service_id = service_id;
			this.service_type = service_type;
		}
		
		public DataLink(IDictionary dict) {
			this.service_id = ParseString(GetItem(dict, "service_id"));
			// The enum cast does not check that the parsed int is a defined ServiceType member, so
			// unknown numbers are kept as they are.
			this.service_type = (ServiceType) ParseInt(GetItem(dict, "service_type"));
		}
		
		public override string ToString () {
    		return "DataLink(service_id=" + this.service_id + ", service_type=" + this.service_type + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"service_id", this.service_id},
				{"service_type", (int) this.service_type},
			};
		}

		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, this.service_id);
			PhotonSerializeUtil.Write(ms, (IConvertible) this.service_type);
		}

		public void Deserialize(MemoryStream ms) {
			this.service_id = PhotonSerializeUtil.ReadString(ms);
			this.service_type = PhotonSerializeUtil.ReadEnum<ServiceType>(ms);
		}
	}
}
