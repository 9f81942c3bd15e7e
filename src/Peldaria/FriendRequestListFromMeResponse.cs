/*
 * Wraps a list of FriendRequestWithPersonInfo entries read from the "friend_request_list" key.
 * Each element is parsed, serialized and streamed by FriendRequestWithPersonInfo itself. Apart
 * from the type name, the code matches FriendRequestListToMeResponse.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class FriendRequestListFromMeResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public List<FriendRequestWithPersonInfo> friend_request_list;

	public FriendRequestListFromMeResponse() {}
	public FriendRequestListFromMeResponse(List<FriendRequestWithPersonInfo> friend_request_list) {
		this.friend_request_list = friend_request_list;
	}
	/// <summary>
	/// Calls the base constructor with dict, then maps each list element through
	/// FriendRequestWithPersonInfo's dictionary constructor.
	/// </summary>
	public FriendRequestListFromMeResponse(IDictionary dict) : base(dict) {
		this.friend_request_list = GetList<FriendRequestWithPersonInfo>(dict, "friend_request_list", o => new FriendRequestWithPersonInfo((IDictionary)o));
	}

	public override string ToString() {
		return "FriendRequestListFromMeResponse(" +
			"friend_request_list=" + friend_request_list + ")";
	}

	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "friend_request_list", SerializeList<FriendRequestWithPersonInfo>(friend_request_list) }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.WriteClassList<FriendRequestWithPersonInfo>(ms, friend_request_list);
	}

	public void Deserialize(MemoryStream ms) {
		this.friend_request_list = PhotonSerializeUtil.ReadClassList<FriendRequestWithPersonInfo>(ms);
	}
}

}
