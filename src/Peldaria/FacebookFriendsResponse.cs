/*
 * Wraps a list of FacebookOneFriendResponse entries. The dictionary constructor parses each
 * element of the "data" list into its own object. The list is serialized entry by entry for the
 * dictionary form and as a class list for the stream form.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class FacebookFriendsResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public List<FacebookOneFriendResponse> data;

	public FacebookFriendsResponse() {}
	public FacebookFriendsResponse(List<FacebookOneFriendResponse> data) {
		this.data = data;
	}
	/// <summary>
	/// Passes dict to the IDLiteBase constructor before reading the data list.
	/// </summary>
	public FacebookFriendsResponse(IDictionary dict) : base(dict) {
		this.data = GetList<FacebookOneFriendResponse>(dict, "data", o => new FacebookOneFriendResponse((IDictionary)o));
	}

	public override string ToString() {
		return "FacebookFriendsResponse(" +
			"data=" + data + ")";
	}

	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "data", SerializeList<FacebookOneFriendResponse>(data) }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.WriteClassList<FacebookOneFriendResponse>(ms, data);
	}

	public void Deserialize(MemoryStream ms) {
		this.data = PhotonSerializeUtil.ReadClassList<FacebookOneFriendResponse>(ms);
	}
}

}
