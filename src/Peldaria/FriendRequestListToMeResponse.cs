/*
 * Holds the same friend_request_list shape as FriendRequestListFromMeResponse, a list of
 * FriendRequestWithPersonInfo. It converts the list between field values, a parsed dictionary and
 * a PhotonSerializeUtil stream.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class FriendRequestListToMeResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public List<FriendRequestWithPersonInfo> friend_request_list;

	public FriendRequestListToMeResponse() {}
	public FriendRequestListToMeResponse(List<FriendRequestWithPersonInfo> friend_request_list) {
		this.friend_request_list = friend_request_list;
	}
	/// <summary>
	/// Passes dict to the base constructor, then maps each element of friend_request_list through
	/// FriendRequestWithPersonInfo.
	/// </summary>
	public FriendRequestListToMeResponse(IDictionary dict) : base(dict) {
		this.friend_request_list = GetList<FriendRequestWithPersonInfo>(dict, "friend_request_list", o => new FriendRequestWithPersonInfo((IDictionary)o));
	}

	public override string ToString() {
		return "FriendRequestListToMeResponse(" +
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

	/// <summary>
	/// Assigns the list returned by ReadClassList, which reads the format that WriteClassList wrote
	/// in Serialize(ms).
	/// </summary>
	public void Deserialize(MemoryStream ms) {
		this.friend_request_list = PhotonSerializeUtil.ReadClassList<FriendRequestWithPersonInfo>(ms);
	}
}

}
