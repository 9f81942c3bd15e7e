/*
 * Records a friend's SimplePerson with an integer highscore and converts them between field
 * values, a parsed dictionary and a PhotonSerializeUtil stream. Every form uses the order
 * friend_person, then highscore.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class FriendQuestStageResult : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public SimplePerson friend_person;
	public int highscore;

	public FriendQuestStageResult() {}
	public FriendQuestStageResult(SimplePerson friend_person, int highscore) {
		this.friend_person = friend_person;
		this.highscore = highscore;
	}
	public FriendQuestStageResult(IDictionary dict) {
		this.friend_person = new SimplePerson((IDictionary)GetItem(dict, "friend_person"));
		this.highscore = ParseInt(GetItem(dict, "highscore"));
	}

	public override string ToString() {
		return "FriendQuestStageResult(" +
			"friend_person=" + friend_person + ", " +
			"highscore=" + highscore + ")";
	}

	/// <summary>
	/// Calls friend_person.Serialize() directly, so friend_person has to be set before this runs.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "friend_person", friend_person.Serialize() },
			{ "highscore", highscore }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, friend_person);
		PhotonSerializeUtil.Write(ms, highscore);
	}

	/// <summary>
	/// Mirrors Serialize(ms): the SimplePerson first, then the int.
	/// </summary>
	public void Deserialize(MemoryStream ms) {
		this.friend_person = PhotonSerializeUtil.ReadClass<SimplePerson>(ms);
		this.highscore = PhotonSerializeUtil.ReadInt(ms);
	}
}

}
