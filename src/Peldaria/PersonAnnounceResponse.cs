/*
 * An empty response: the dictionary constructor only forwards its input to the base class, and
 * Serialize() yields an empty dictionary. Serialize(MemoryStream) and Deserialize(MemoryStream)
 * leave the stream untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using Jalvezo.Common;



using UO = UnityEngine.Object;

namespace Peldaria
{
	[System.Serializable]
	public class PersonAnnounceResponse : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public PersonAnnounceResponse()
		{}

		public PersonAnnounceResponse(IDictionary dict):base (dict)
		{}

		public override string ToString()
		{
			return "PersonAnnounceResponse()";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			return dict;
		}

		public void Serialize(MemoryStream ms)
		{
		}

		public void Deserialize(MemoryStream ms)
		{
		}
	}
}
