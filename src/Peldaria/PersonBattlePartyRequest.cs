/*
 * Describes a battle party sent in a request: an optional long id, a page number and a list of
 * PartyCharacterRequest slots. The id is nullable in every form. It is parsed with
 * ParseNullableLong, stored as is in the dictionary, and written and read as a nullable long, so a
 * null id survives each conversion.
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
	public class PersonBattlePartyRequest : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public long? id;


		public int page_id;


		public List<PartyCharacterRequest> party_characters;


		public PersonBattlePartyRequest()
		{}

		public PersonBattlePartyRequest(long? id, int page_id, List<PartyCharacterRequest> party_characters)
		{
			this.id = id;
			this.page_id = page_id;
			this.party_characters = party_characters;
		}

		public PersonBattlePartyRequest(IDictionary dict)
		{
			id = ParseNullableLong(GetItem(dict, "id"));
			page_id = ParseInt(GetItem(dict, "page_id"));
			party_characters = GetList<PartyCharacterRequest>(dict, "party_characters", o => new PartyCharacterRequest((IDictionary)o));
		}

		public override string ToString()
		{
			return "PersonBattlePartyRequest(id=" + id + ", page_id=" + page_id + ", party_characters=" + party_characters + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			// A null id is stored as a null value under "id" rather than left out, so the key is
			// always present in the result.
			dict["id"] = id;
			dict["page_id"] = page_id;
			dict["party_characters"] = SerializeList(party_characters);
			return dict;
		}

		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.page_id);
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, this.party_characters);
		}

		public void Deserialize(MemoryStream ms)
		{
			// ReadNullable<long> pairs with the Write call that receives a long?, and it must stay
			// first to match Serialize.
			this.id = Jalvezo.Common.PhotonSerializeUtil.ReadNullable<long>(ms);
			this.page_id = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.party_characters = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<PartyCharacterRequest>(ms);
		}
	}
}
