/*
 * Carries a list of battle parties with the same layout as PartySetResponse. The dictionary
 * constructor chains to base(dict) and maps each list element through the PersonBattleParty
 * dictionary constructor. Serialize() stores the list via SerializeList, and the binary form is a
 * single class list.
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
	public class PartyUpdateCharacterResponse : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public List<PersonBattleParty> parties;


		public PartyUpdateCharacterResponse()
		{}

		public PartyUpdateCharacterResponse(List<PersonBattleParty> parties)
		{
			this.parties = parties;
		}

		/// <summary>
		/// Each element of "parties" is cast to IDictionary before conversion, so an element that
		/// is not a dictionary throws InvalidCastException.
		/// </summary>
		public PartyUpdateCharacterResponse(IDictionary dict):base (dict)
		{
			parties = GetList<PersonBattleParty>(dict, "parties", o => new PersonBattleParty((IDictionary)o));
		}

		public override string ToString()
		{
			return "PartyUpdateCharacterResponse(parties=" + parties + ")";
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
