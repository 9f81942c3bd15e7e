/*
 * Combines a friend_request_id, a SimplePerson and a requested_at value, and converts them between
 * field values, a parsed dictionary and a PhotonSerializeUtil stream. The two long fields go
 * through ParseLong and ReadLong. The stream order is friend_request_id, person, requested_at.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class FriendRequestWithPersonInfo : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	/// <summary>
	/// Held as a long in every form, so ids beyond the int range survive a round trip.
	/// </summary>
	public long friend_request_id;
	public SimplePerson person;
	public long requested_at;

	public FriendRequestWithPersonInfo() {}
	public FriendRequestWithPersonInfo(long friend_request_id, SimplePerson person, long requested_at) {
		this.friend_request_id = friend_request_id;
		this.person = person;
		this.requested_at = requested_at;
	}
	/// <summary>
	/// Does not call the base constructor with dict, unlike the list responses that contain this
	/// type.
	/// </summary>
	public FriendRequestWithPersonInfo(IDictionary dict) {
		this.friend_request_id = ParseLong(GetItem(dict, "friend_request_id"));
		this.person = new SimplePerson((IDictionary)GetItem(dict, "person"));
		this.requested_at = ParseLong(GetItem(dict, "requested_at"));
	}

	public override string ToString() {
		return "FriendRequestWithPersonInfo(" +
			"friend_request_id=" + friend_request_id + ", " +
			"person=" + person + ", " +
			"requested_at=" + requested_at + ")";
	}

	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "friend_request_id", friend_request_id },
			{ "person", person.Serialize() },
			{ "requested_at", requested_at }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, friend_request_id);
		PhotonSerializeUtil.Write(ms, person);
		PhotonSerializeUtil.Write(ms, requested_at);
	}

	/// <summary>
	/// Mirrors Serialize(ms); swapping any two reads would mix up the long and class slots.
	/// </summary>
	public void Deserialize(MemoryStream ms) {
		this.friend_request_id = PhotonSerializeUtil.ReadLong(ms);
		this.person = PhotonSerializeUtil.ReadClass<SimplePerson>(ms);
		this.requested_at = PhotonSerializeUtil.ReadLong(ms);
	}
}

}
