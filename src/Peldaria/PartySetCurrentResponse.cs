/*
 * Represents a response with no fields of its own. The dictionary constructor only passes its
 * input to the base class, and Serialize() returns an empty dictionary. Neither binary method
 * writes or reads anything.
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
	public class PartySetCurrentResponse : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public PartySetCurrentResponse()
		{}

		public PartySetCurrentResponse(IDictionary dict):base (dict)
		{}

		public override string ToString()
		{
			return "PartySetCurrentResponse()";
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
