/*
 * Links a SimplePerson with a FriendStatus value and an sns_id string, and converts them between
 * field values, a parsed dictionary and a PhotonSerializeUtil stream. The enum travels as its
 * integer value in the dictionary form and through Write and ReadEnum in the stream form.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class FacebookPerson : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public SimplePerson person_info;
	public FriendStatus friend_status;
	public string sns_id;

	public FacebookPerson() {}
	public FacebookPerson(SimplePerson person_info, FriendStatus friend_status, string sns_id) {
		this.person_info = person_info;
		this.friend_status = friend_status;
		this.sns_id = sns_id;
	}
	public FacebookPerson(IDictionary dict) {
		this.person_info = new SimplePerson((IDictionary)GetItem(dict, "person_info"));
		// The cast accepts any integer with no range check; for example, a stored 2 becomes
		// (FriendStatus)2 whether or not such a member is declared.
		this.friend_status = (FriendStatus)ParseInt(GetItem(dict, "friend_status"));
		this.sns_id = ParseString(GetItem(dict, "sns_id"));
	}

	public override string ToString() {
		return "FacebookPerson(" +
			"person_info=" + person_info + ", " +
			"friend_status=" + friend_status + ", " +
			"sns_id=" + sns_id + ")";
	}

	/// <summary>
	/// Casts friend_status back to int, the form the dictionary constructor above parses with
	/// ParseInt.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "person_info", person_info.Serialize() },
			{ "friend_status", (int)friend_status },
			{ "sns_id", sns_id }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, person_info);
		PhotonSerializeUtil.Write(ms, friend_status);
		PhotonSerializeUtil.Write(ms, sns_id);
	}

	public void Deserialize(MemoryStream ms) {
		this.person_info = PhotonSerializeUtil.ReadClass<SimplePerson>(ms);
		this.friend_status = PhotonSerializeUtil.ReadEnum<FriendStatus>(ms);
		this.sns_id = PhotonSerializeUtil.ReadString(ms);
	}
}

}
