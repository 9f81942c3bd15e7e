/*
 * Holds a gacha_m_id, a ContentType, an optional character id, an optional JobMaster and an
 * accessory id. It converts them between field values, a parsed dictionary and a
 * PhotonSerializeUtil stream. The dictionary forms check job_m for null, and character_m_id stays
 * nullable in every form.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class GachaContentMaster : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public int gacha_m_id;
	public ContentType gacha_item_type;
	/// <summary>
	/// Nullable, so an absent character id is kept apart from 0 in both the dictionary and stream
	/// forms.
	/// </summary>
	public int? character_m_id;
	public JobMaster job_m;
	public int accessory_m_id;

	public GachaContentMaster() {}
	public GachaContentMaster(int gacha_m_id, ContentType gacha_item_type, int? character_m_id, JobMaster job_m, int accessory_m_id) {
		this.gacha_m_id = gacha_m_id;
		this.gacha_item_type = gacha_item_type;
		this.character_m_id = character_m_id;
		this.job_m = job_m;
		this.accessory_m_id = accessory_m_id;
	}
	public GachaContentMaster(IDictionary dict) {
		this.gacha_m_id = ParseInt(GetItem(dict, "gacha_m_id"));
		// Any integer is cast to ContentType with no range check.
		this.gacha_item_type = (ContentType)ParseInt(GetItem(dict, "gacha_item_type"));
		this.character_m_id = ParseNullableInt(GetItem(dict, "character_m_id"));
		// A missing job_m entry leaves the field null rather than building an empty JobMaster.
		this.job_m = GetItem(dict, "job_m") == null ? null : new JobMaster((IDictionary)GetItem(dict, "job_m"));
		this.accessory_m_id = ParseInt(GetItem(dict, "accessory_m_id"));
	}

	public override string ToString() {
		return "GachaContentMaster(" +
			"gacha_m_id=" + gacha_m_id + ", " +
			"gacha_item_type=" + gacha_item_type + ", " +
			"character_m_id=" + character_m_id + ", " +
			"job_m=" + job_m + ", " +
			"accessory_m_id=" + accessory_m_id + ")";
	}

	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "gacha_m_id", gacha_m_id },
			{ "gacha_item_type", (int)gacha_item_type },
			{ "character_m_id", character_m_id },
			{ "job_m", job_m == null ? null : job_m.Serialize() },
			{ "accessory_m_id", accessory_m_id }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, gacha_m_id);
		PhotonSerializeUtil.Write(ms, gacha_item_type);
		// The nullable id is written with an explicit int type argument and read back by
		// ReadNullable<int> in the same slot; the two calls must stay paired.
		PhotonSerializeUtil.Write<int>(ms, character_m_id);
		PhotonSerializeUtil.Write(ms, job_m);
		PhotonSerializeUtil.Write(ms, accessory_m_id);
	}

	public void Deserialize(MemoryStream ms) {
		gacha_m_id = PhotonSerializeUtil.ReadInt(ms);
		gacha_item_type = PhotonSerializeUtil.ReadEnum<ContentType>(ms);
		character_m_id = PhotonSerializeUtil.ReadNullable<int>(ms);
		job_m = PhotonSerializeUtil.ReadClass<JobMaster>(ms);
		accessory_m_id = PhotonSerializeUtil.ReadInt(ms);
	}
}

}
