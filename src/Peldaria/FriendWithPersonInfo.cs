/*
 * Pairs a SimplePerson with a created_at long and an is_cp_sent_daily flag. It converts them
 * between field values, a parsed dictionary and a PhotonSerializeUtil stream, in the order person,
 * created_at, is_cp_sent_daily.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class FriendWithPersonInfo : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public SimplePerson person;
	public long created_at;
	public bool is_cp_sent_daily;

	public FriendWithPersonInfo() {}
	public FriendWithPersonInfo(SimplePerson person, long created_at, bool is_cp_sent_daily) {
		this.person = person;
		this.created_at = created_at;
		this.is_cp_sent_daily = is_cp_sent_daily;
	}
	/// <summary>
	/// person is parsed with no null check, while created_at and the flag go through ParseLong and
	/// ParseBool.
	/// </summary>
	public FriendWithPersonInfo(IDictionary dict) {
		this.person = new SimplePerson((IDictionary)GetItem(dict, "person"));
		this.created_at = ParseLong(GetItem(dict, "created_at"));
		this.is_cp_sent_daily = ParseBool(GetItem(dict, "is_cp_sent_daily"));
	}

	public override string ToString() {
		return "FriendWithPersonInfo(" +
			"person=" + person + ", " +
			"created_at=" + created_at + ", " +
			"is_cp_sent_daily=" + is_cp_sent_daily + ")";
	}

	/// <summary>
	/// person is stored as the dictionary from its own Serialize(), which is what the dictionary
	/// constructor above passes back to SimplePerson.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "person", person.Serialize() },
			{ "created_at", created_at },
			{ "is_cp_sent_daily", is_cp_sent_daily }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, person);
		PhotonSerializeUtil.Write(ms, created_at);
		PhotonSerializeUtil.Write(ms, is_cp_sent_daily);
	}

	public void Deserialize(MemoryStream ms) {
		this.person = PhotonSerializeUtil.ReadClass<SimplePerson>(ms);
		this.created_at = PhotonSerializeUtil.ReadLong(ms);
		this.is_cp_sent_daily = PhotonSerializeUtil.ReadBool(ms);
	}
}

}
