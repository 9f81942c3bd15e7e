/*
 * Holds one accessory composition effect record: an id, a name, a description and a linked passive
 * effect master id. It is built from field values, from a dictionary keyed by field names, or from
 * a stream, and it goes back out through the matching Serialize methods.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class AccessoryCompositionEffectMaster : IDLiteBase, IPhotonSerializable {
	// レスポンスデータ
	public long id; // マスタのID
	public string name;
	public string description; // 説明文
	public int passive_effect_m_id; // 関連するパッシブエフェクトマスタID

    // コンストラクタ
    public AccessoryCompositionEffectMaster() { }
	public AccessoryCompositionEffectMaster(
			long id, 
			string name, 
			string description, 
			int passive_effect_m_id
		) {
		this.id = id;
		this.name = name;
		this.description = description;
		this.passive_effect_m_id = passive_effect_m_id;
	}
	/// <summary>
	/// Looks up each field by the same key that Serialize() writes and converts it with the
	/// matching Parse helper.
	/// </summary>
	public AccessoryCompositionEffectMaster(IDictionary dict) {
		id = ParseLong(GetItem(dict, "id"));
		name = ParseString(GetItem(dict, "name"));
		description = ParseString(GetItem(dict, "description"));
		passive_effect_m_id = ParseInt(GetItem(dict, "passive_effect_m_id"));
	}
    public override string ToString(){
		return 
			"AccessoryCompositionEffectMaster(" +
			"id=" + id + ", " +
			"name=" + name + ", " +
			"description=" + description + ", " +
			"passive_effect_m_id=" + passive_effect_m_id +
			")";
	}

	/// <summary>
	/// Translates the stored name on each read; the name field keeps the untranslated value, which
	/// Serialize() and ToString() use.
	/// </summary>
	public string Name {
		get { return Localizer.Translate(name); }
	}


	/* シリアライズ/デシリアライズ処理ここから */

	public override Dictionary<string, object> Serialize(){
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["id"] = id;
		dict["name"] = name;
		dict["description"] = description;
		dict["passive_effect_m_id"] = passive_effect_m_id;
		return dict;
	}

	public void Serialize(MemoryStream ms){
		PhotonSerializeUtil.Write(ms, id);
		PhotonSerializeUtil.Write(ms, name);
		PhotonSerializeUtil.Write(ms, description);
		PhotonSerializeUtil.Write(ms, passive_effect_m_id);
	}

	/// <summary>
	/// Reads in the order that Serialize(MemoryStream) writes: long, string, string, int. Changing
	/// either side alone misaligns every later field.
	/// </summary>
	public void Deserialize(MemoryStream ms){
		id = PhotonSerializeUtil.ReadLong(ms);
		name = PhotonSerializeUtil.ReadString(ms);
		description = PhotonSerializeUtil.ReadString(ms);
		passive_effect_m_id = PhotonSerializeUtil.ReadInt(ms);
	}

	/* シリアライズ/デシリアライズ処理ここまで */

}
}
