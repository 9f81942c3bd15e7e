/*
 * Wraps a list of FacebookPerson objects. The dictionary constructor maps each element of
 * "persons" through FacebookPerson's dictionary constructor. Both serialize methods handle the
 * list entry by entry through FacebookPerson.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria {
[Serializable]
public class FacebookPersonsResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
	public List<FacebookPerson> persons;

	public FacebookPersonsResponse() {}
	public FacebookPersonsResponse(List<FacebookPerson> persons) {
		this.persons = persons;
	}
	/// <summary>
	/// Passes dict to the base constructor before building the list.
	/// </summary>
	public FacebookPersonsResponse(IDictionary dict) : base(dict) {
		this.persons = GetList<FacebookPerson>(dict, "persons", o => new FacebookPerson((IDictionary)o));
	}

	public override string ToString() {
		return "FacebookPersonsResponse(" +
			"persons=" + persons + ")";
	}

	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>() {
			{ "persons", SerializeList<FacebookPerson>(persons) }
		};
	}

	public void Serialize(MemoryStream ms) {
		PhotonSerializeUtil.WriteClassList<FacebookPerson>(ms, persons);
	}

	/// <summary>
	/// Reads the list in the format that WriteClassList produced in Serialize(ms).
	/// </summary>
	public void Deserialize(MemoryStream ms) {
		this.persons = PhotonSerializeUtil.ReadClassList<FacebookPerson>(ms);
	}
}

}
