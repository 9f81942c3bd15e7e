/*
 * Represents a reply that lists accessories. Each form of the list is converted element by
 * element: dictionaries go through the PersonAccessory constructor, and the stream goes through
 * the class-list write and read helpers.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class AccessoryListResponse : IDLiteBase, IPhotonSerializable {
	// レスポンスデータ
	public List<PersonAccessory> accessories;

    // コンストラクタ
    public AccessoryListResponse() { }
	public AccessoryListResponse(
			List<PersonAccessory> accessories
		) {
		this.accessories = accessories;
	}
	public AccessoryListResponse(IDictionary dict) : base(dict) {
		// The lambda casts each element of the accessories entry to IDictionary and turns it into
		// a PersonAccessory.
		accessories = GetList<PersonAccessory>(dict, "accessories", o => new PersonAccessory((IDictionary)o));
	}
    public override string ToString(){
		// List<T>.ToString() gives the type name, so this text shows none of the element contents.
		return 
			"AccessoryListResponse(" +
			"accessories=" + accessories +
			")";
	}


	/* シリアライズ/デシリアライズ処理ここから */

	public override Dictionary<string, object> Serialize(){
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["accessories"] = SerializeList<PersonAccessory>(accessories);
		return dict;
	}

	public void Serialize(MemoryStream ms){
		PhotonSerializeUtil.WriteClassList<PersonAccessory>(ms, accessories);
	}

	public void Deserialize(MemoryStream ms){
		accessories = PhotonSerializeUtil.ReadClassList<PersonAccessory>(ms);
	}

	/* シリアライズ/デシリアライズ処理ここまで */

}
}
