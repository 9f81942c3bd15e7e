/*
 * Carries no fields. Its dictionary form is empty, its stream methods write and read nothing, and
 * ToString yields "GachaContentsResponse()". The dictionary constructor only forwards dict to the
 * base constructor.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class GachaContentsResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {

	public GachaContentsResponse() {}
	public GachaContentsResponse(IDictionary dict) : base(dict) {
	}

	public override string ToString() {
		return "GachaContentsResponse(" +
			"" + ")";
	}

	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
		};
	}

	public void Serialize(MemoryStream ms) {
	}

	public void Deserialize(MemoryStream ms) {
	}
}

}
