/*
 * Combines a login bonus round, the current day number, and the current and next incentive into
 * one object. It can be built from field values, from a parsed dictionary, or from a
 * PhotonSerializeUtil stream. Each form hands the nested objects to ExternalLoginBonusRoundMaster
 * and ExternalLoginBonusIncentiveMaster. Only next_bonus is treated as optional in the dictionary
 * forms.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class ExternalLoginBonusCurrent : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public ExternalLoginBonusRoundMaster round_master;
	public int current_day;
	public ExternalLoginBonusIncentiveMaster current_bonus;
	/// <summary>
	/// May be null; both the dictionary constructor and Serialize() allow for that.
	/// </summary>
	public ExternalLoginBonusIncentiveMaster next_bonus;

	public ExternalLoginBonusCurrent() {}
	public ExternalLoginBonusCurrent(ExternalLoginBonusRoundMaster round_master, int current_day, ExternalLoginBonusIncentiveMaster current_bonus, ExternalLoginBonusIncentiveMaster next_bonus) {
		this.round_master = round_master;
		this.current_day = current_day;
		this.current_bonus = current_bonus;
		this.next_bonus = next_bonus;
	}
	public ExternalLoginBonusCurrent(IDictionary dict) {
		// round_master and current_bonus are built with no null check, unlike next_bonus below.
		this.round_master = new ExternalLoginBonusRoundMaster((IDictionary)GetItem(dict, "round_master"));
		this.current_day = ParseInt(GetItem(dict, "current_day"));
		this.current_bonus = new ExternalLoginBonusIncentiveMaster((IDictionary)GetItem(dict, "current_bonus"));
		// A missing or null next_bonus entry leaves the field null instead of building an empty
		// incentive.
		this.next_bonus = GetItem(dict, "next_bonus") == null ? null : new ExternalLoginBonusIncentiveMaster((IDictionary)GetItem(dict, "next_bonus"));
	}

	public override string ToString() {
		return "ExternalLoginBonusCurrent(" +
			"round_master=" + round_master + ", " +
			"current_day=" + current_day + ", " +
			"current_bonus=" + current_bonus + ", " +
			"next_bonus=" + next_bonus + ")";
	}

	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "round_master", round_master.Serialize() },
			{ "current_day", current_day },
			{ "current_bonus", current_bonus.Serialize() },
			{ "next_bonus", next_bonus == null ? null : next_bonus.Serialize() }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, round_master);
		PhotonSerializeUtil.Write(ms, current_day);
		PhotonSerializeUtil.Write(ms, current_bonus);
		// next_bonus is written even when null, and Deserialize reads it back with ReadClass in
		// the same slot, so these four writes must keep their order.
		PhotonSerializeUtil.Write(ms, next_bonus);
	}

	public void Deserialize(MemoryStream ms) {
		round_master = PhotonSerializeUtil.ReadClass<ExternalLoginBonusRoundMaster>(ms);
		current_day = PhotonSerializeUtil.ReadInt(ms);
		current_bonus = PhotonSerializeUtil.ReadClass<ExternalLoginBonusIncentiveMaster>(ms);
		next_bonus = PhotonSerializeUtil.ReadClass<ExternalLoginBonusIncentiveMaster>(ms);
	}
}

}
