/*
 * Wraps a list of battle parties and converts it between dictionary and binary forms. The
 * dictionary constructor passes the input to the base class, then builds each PersonBattleParty
 * from its own dictionary. The binary methods hand the whole list to WriteClassList and
 * ReadClassList.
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
	public class PartySetResponse : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public List<PersonBattleParty> parties;


		public PartySetResponse()
		{}

		public PartySetResponse(List<PersonBattleParty> parties)
		{
			this.parties = parties;
		}

		public PartySetResponse(IDictionary dict):base (dict)
		{
			parties = GetList<PersonBattleParty>(dict, "parties", o => new PersonBattleParty((IDictionary)o));
		}

		public override string ToString()
		{
			// Concatenating a List uses its default ToString, so this shows the list's type name
			// rather than the parties in it.
			return "PartySetResponse(parties=" + parties + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["parties"] = SerializeList(parties);
			return dict;
		}

		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, this.parties);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.parties = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<PersonBattleParty>(ms);
		}
	}
}
