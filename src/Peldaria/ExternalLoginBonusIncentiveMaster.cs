/*
 * Pairs a day number with an IncentiveMaster and converts the pair between field values, a parsed
 * dictionary and a PhotonSerializeUtil stream. In each form the nested content is handed to
 * IncentiveMaster.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class ExternalLoginBonusIncentiveMaster : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public int day;
	public IncentiveMaster content;

	public ExternalLoginBonusIncentiveMaster() {}
	public ExternalLoginBonusIncentiveMaster(int day, IncentiveMaster content) {
		this.day = day;
		this.content = content;
	}
	public ExternalLoginBonusIncentiveMaster(IDictionary dict) {
		this.day = ParseInt(GetItem(dict, "day"));
		// content is built with no null check, and Serialize() likewise calls content.Serialize()
		// directly, so content has to be present.
		this.content = new IncentiveMaster((IDictionary)GetItem(dict, "content"));
	}

	public override string ToString() {
		return "ExternalLoginBonusIncentiveMaster(" +
			"day=" + day + ", " +
			"content=" + content + ")";
	}

	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "day", day },
			{ "content", content.Serialize() }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, day);
		PhotonSerializeUtil.Write(ms, content);
	}

	/// <summary>
	/// Reads day and then content, mirroring the write order in Serialize(ms).
	/// </summary>
	public void Deserialize(MemoryStream ms) {
		day = PhotonSerializeUtil.ReadInt(ms);
		content = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
	}
}

}
