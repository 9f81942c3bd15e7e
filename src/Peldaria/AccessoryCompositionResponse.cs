/*
 * Represents the reply to an accessory composition: the resulting accessory and the coin balance
 * after it. In both forms the accessory is nested as its own object, a dictionary inside the
 * dictionary or a class record in the stream, and the coin count follows it.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class AccessoryCompositionResponse : IDLiteBase, IPhotonSerializable {
	// レスポンスデータ
	public PersonAccessory new_person_accessory;
	public int current_coin;

    // コンストラクタ
    public AccessoryCompositionResponse() { }
	public AccessoryCompositionResponse(
			PersonAccessory new_person_accessory, 
			int current_coin
		) {
		this.new_person_accessory = new_person_accessory;
		this.current_coin = current_coin;
	}
	public AccessoryCompositionResponse(IDictionary dict) : base(dict) {
		// Casts the nested value to IDictionary and builds the accessory from it before the coin
		// value is parsed.
		new_person_accessory = new PersonAccessory((IDictionary)GetItem(dict, "new_person_accessory"));
		current_coin = ParseInt(GetItem(dict, "current_coin"));
	}
    public override string ToString(){
		return 
			"AccessoryCompositionResponse(" +
			"new_person_accessory=" + new_person_accessory + ", " +
			"current_coin=" + current_coin +
			")";
	}


	/* シリアライズ/デシリアライズ処理ここから */

	public override Dictionary<string, object> Serialize(){
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["new_person_accessory"] = new_person_accessory.Serialize();
		dict["current_coin"] = current_coin;
		return dict;
	}

	public void Serialize(MemoryStream ms){
		// The cast selects the nested-object overload, which ReadClass<PersonAccessory> reads
		// back. The accessory must come before the coin count in both stream methods.
		PhotonSerializeUtil.Write(ms, (IPhotonSerializable)new_person_accessory);
		PhotonSerializeUtil.Write(ms, current_coin);
	}

	public void Deserialize(MemoryStream ms){
		new_person_accessory = PhotonSerializeUtil.ReadClass<PersonAccessory>(ms);
		current_coin = PhotonSerializeUtil.ReadInt(ms);
	}

	/* シリアライズ/デシリアライズ処理ここまで */

}
}
