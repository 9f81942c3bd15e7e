/*
 * Represents the reply to accepting a friend request, which carries no data: Serialize() returns
 * an empty map, and the stream methods write and read nothing, so the stream position is left
 * unchanged.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class AcceptFriendRequestResponse : IDLiteBase, IPhotonSerializable {

    // コンストラクタ
    public AcceptFriendRequestResponse() { }
    /// <summary>
    /// Hands the dictionary to the base constructor; no fields are read here.
    /// </summary>
    public AcceptFriendRequestResponse(IDictionary dict) : base(dict) { }
    public override string ToString(){
		return "AcceptFriendRequestResponse()";
	}


	/* シリアライズ/デシリアライズ処理ここから */

	public override Dictionary<string, object> Serialize(){
		Dictionary<string, object> dict = new Dictionary<string, object>();
		return dict;
	}

	public void Serialize(MemoryStream ms){
	}

	public void Deserialize(MemoryStream ms){
	}

	/* シリアライズ/デシリアライズ処理ここまで */

}
}
