/*
 * Pairs a friend's SimplePerson with a stage_id and converts the pair between field values, a
 * parsed dictionary and a PhotonSerializeUtil stream. Every form handles friend_person before
 * stage_id.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class FriendQuestAreaDifficulty : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public SimplePerson friend_person;
	public int stage_id;

	public FriendQuestAreaDifficulty() {}
	public FriendQuestAreaDifficulty(SimplePerson friend_person, int stage_id) {
		this.friend_person = friend_person;
		this.stage_id = stage_id;
	}
	/// <summary>
	/// Unlike the list response types, this constructor does not pass dict to the base constructor.
	/// friend_person is parsed with no null check.
	/// </summary>
	public FriendQuestAreaDifficulty(IDictionary dict) {
		this.friend_person = new SimplePerson((IDictionary)GetItem(dict, "friend_person"));
		this.stage_id = ParseInt(GetItem(dict, "stage_id"));
	}

	public override string ToString() {
		return "FriendQuestAreaDifficulty(" +
			"friend_person=" + friend_person + ", " +
			"stage_id=" + stage_id + ")";
	}

	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "friend_person", friend_person.Serialize() },
			{ "stage_id", stage_id }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, friend_person);
		PhotonSerializeUtil.Write(ms, stage_id);
	}

	public void Deserialize(MemoryStream ms) {
		this.friend_person = PhotonSerializeUtil.ReadClass<SimplePerson>(ms);
		this.stage_id = PhotonSerializeUtil.ReadInt(ms);
	}
}

}
