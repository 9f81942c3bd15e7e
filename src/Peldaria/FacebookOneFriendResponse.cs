/*
 * Carries a uid, name and pic_square string together with an is_app_user flag. It converts them
 * between field values, a parsed dictionary and a PhotonSerializeUtil stream. In the dictionary
 * form the three strings go through ParseString and the flag through ParseBool.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class FacebookOneFriendResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public string uid;
	public string name;
	public string pic_square;
	public bool is_app_user;

	public FacebookOneFriendResponse() {}
	public FacebookOneFriendResponse(string uid, string name, string pic_square, bool is_app_user) {
		this.uid = uid;
		this.name = name;
		this.pic_square = pic_square;
		this.is_app_user = is_app_user;
	}
	/// <summary>
	/// Calls the base constructor with dict first, as the list wrappers do, then parses each field.
	/// </summary>
	public FacebookOneFriendResponse(IDictionary dict) : base(dict) {
		this.uid = ParseString(GetItem(dict, "uid"));
		this.name = ParseString(GetItem(dict, "name"));
		this.pic_square = ParseString(GetItem(dict, "pic_square"));
		this.is_app_user = ParseBool(GetItem(dict, "is_app_user"));
	}

	public override string ToString() {
		return "FacebookOneFriendResponse(" +
			"uid=" + uid + ", " +
			"name=" + name + ", " +
			"pic_square=" + pic_square + ", " +
			"is_app_user=" + is_app_user + ")";
	}

	/// <summary>
	/// is_app_user is stored as a bool in the dictionary form, not converted to a number.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "uid", uid },
			{ "name", name },
			{ "pic_square", pic_square },
			{ "is_app_user", is_app_user }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, uid);
		PhotonSerializeUtil.Write(ms, name);
		PhotonSerializeUtil.Write(ms, pic_square);
		PhotonSerializeUtil.Write(ms, is_app_user);
	}

	/// <summary>
	/// Reads three strings and then a bool; the order must match Serialize(ms) exactly or every
	/// field shifts.
	/// </summary>
	public void Deserialize(MemoryStream ms) {
		this.uid = PhotonSerializeUtil.ReadString(ms);
		this.name = PhotonSerializeUtil.ReadString(ms);
		this.pic_square = PhotonSerializeUtil.ReadString(ms);
		this.is_app_user = PhotonSerializeUtil.ReadBool(ms);
	}
}

}
