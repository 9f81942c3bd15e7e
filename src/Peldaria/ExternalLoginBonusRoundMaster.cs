/*
 * Holds a round id with title and description strings, which are stored untranslated. They pass
 * through Localizer.Translate only when read through the Title and Description properties. All
 * three forms (field values, parsed dictionary and PhotonSerializeUtil stream) use the order id,
 * title, description.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class ExternalLoginBonusRoundMaster : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public int id;
	public string title;
	public string description;

	public ExternalLoginBonusRoundMaster() {}
	public ExternalLoginBonusRoundMaster(int id, string title, string description) {
		this.id = id;
		this.title = title;
		this.description = description;
	}
	public ExternalLoginBonusRoundMaster(IDictionary dict) {
		this.id = ParseInt(GetItem(dict, "id"));
		this.title = ParseString(GetItem(dict, "title"));
		this.description = ParseString(GetItem(dict, "description"));
	}

	public override string ToString() {
		return "ExternalLoginBonusRoundMaster(" +
			"id=" + id + ", " +
			"title=" + title + ", " +
			"description=" + description + ")";
	}

	/// <summary>
	/// Translates on every access and caches nothing.
	/// </summary>
	public string Title { get { return Localizer.Translate(this.title); } }

	public string Description { get { return Localizer.Translate(this.description); } }

	/// <summary>
	/// Writes the untranslated title and description, so the dictionary holds the same values the
	/// constructors received.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "id", id },
			{ "title", title },
			{ "description", description }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.Write(ms, id);
		PhotonSerializeUtil.Write(ms, title);
		PhotonSerializeUtil.Write(ms, description);
	}

	/// <summary>
	/// The order must match Serialize(ms): id, then title, then description.
	/// </summary>
	public void Deserialize(MemoryStream ms) {
		this.id = PhotonSerializeUtil.ReadInt(ms);
		this.title = PhotonSerializeUtil.ReadString(ms);
		this.description = PhotonSerializeUtil.ReadString(ms);
	}
}

}
