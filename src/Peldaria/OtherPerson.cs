/*
 * Holds one other player's profile and converts it between three forms. The first is a loosely
 * typed dictionary read field by field. The second is a string-keyed dictionary built by
 * Serialize(). The third is a binary form written to and read from a MemoryStream through
 * PhotonSerializeUtil. The nested party is converted by its own type at each step, so these
 * formats rely on PersonPartyOthers having matching ones. The binary writer and reader walk the
 * ten fields in one fixed order, and that order alone tells the reader which value belongs to
 * which field.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using Jalvezo.Common;



using UO = UnityEngine.Object;

// ピアの情報
namespace Peldaria
{
	[System.Serializable]
	public class OtherPerson : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public int id;


		public string name;


		public int level;


		/// <summary>
		/// Kept as a long in all three forms and never narrowed to int.
		/// </summary>
		public long last_login_at;


		public string facebook_sns_id;


		public PersonPartyOthers party;


		public string comment;


		public int max_percent;


		public int max_chains;


		public int max_panels;


		public OtherPerson()
		{}

		public OtherPerson(int id, string name, int level, long last_login_at, string facebook_sns_id, PersonPartyOthers party, string comment, int max_percent, int max_chains, int max_panels)
		{
			this.id = id;
			this.name = name;
			this.level = level;
			this.last_login_at = last_login_at;
			this.facebook_sns_id = facebook_sns_id;
			this.party = party;
			this.comment = comment;
			this.max_percent = max_percent;
			this.max_chains = max_chains;
			this.max_panels = max_panels;
		}

		/// <summary>
		/// Unlike the response classes, this constructor does not chain to base(dict). Each key is
		/// fetched with GetItem and converted by the matching Parse helper.
		/// </summary>
		public OtherPerson(IDictionary dict)
		{
			id = ParseInt(GetItem(dict, "id"));
			name = ParseString(GetItem(dict, "name"));
			level = ParseInt(GetItem(dict, "level"));
			last_login_at = ParseLong(GetItem(dict, "last_login_at"));
			facebook_sns_id = ParseString(GetItem(dict, "facebook_sns_id"));
			// The party entry is cast to IDictionary before it reaches the nested constructor, so
			// a value of any other type throws InvalidCastException here.
			party = new PersonPartyOthers((IDictionary)GetItem(dict, "party"));
			comment = ParseString(GetItem(dict, "comment"));
			max_percent = ParseInt(GetItem(dict, "max_percent"));
			max_chains = ParseInt(GetItem(dict, "max_chains"));
			max_panels = ParseInt(GetItem(dict, "max_panels"));
		}

		public override string ToString()
		{
			return "OtherPerson(id=" + id + ", name=" + name + ", level=" + level + ", last_login_at=" + last_login_at + ", facebook_sns_id=" + facebook_sns_id + ", party=" + party + ", comment=" + comment + ", max_percent=" + max_percent + ", max_chains=" + max_chains + ", max_panels=" + max_panels + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["id"] = id;
			dict["name"] = name;
			dict["level"] = level;
			dict["last_login_at"] = last_login_at;
			dict["facebook_sns_id"] = facebook_sns_id;
			// party must be non-null, since Serialize() is called on it directly. The result nests
			// a second dictionary under "party" rather than flattening its fields.
			dict["party"] = party.Serialize();
			dict["comment"] = comment;
			dict["max_percent"] = max_percent;
			dict["max_chains"] = max_chains;
			dict["max_panels"] = max_panels;
			return dict;
		}

		/// <summary>
		/// Writes the fields in declaration order, and Deserialize reads them back in exactly this
		/// order. Adding, removing or reordering a field must be done in both methods together.
		/// </summary>
		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.name);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.level);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.last_login_at);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.facebook_sns_id);
			// The cast selects the IPhotonSerializable overload, which pairs with
			// ReadClass<PersonPartyOthers> on the read side.
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, (Jalvezo.Common.IPhotonSerializable)this.party);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.comment);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.max_percent);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.max_chains);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.max_panels);
		}

		/// <summary>
		/// Assigns every field from consecutive reads of the stream, so it can also refill an
		/// existing instance.
		/// </summary>
		public void Deserialize(MemoryStream ms)
		{
			this.id = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.name = Jalvezo.Common.PhotonSerializeUtil.ReadString(ms);
			this.level = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.last_login_at = Jalvezo.Common.PhotonSerializeUtil.ReadLong(ms);
			this.facebook_sns_id = Jalvezo.Common.PhotonSerializeUtil.ReadString(ms);
			this.party = Jalvezo.Common.PhotonSerializeUtil.ReadClass<PersonPartyOthers>(ms);
			this.comment = Jalvezo.Common.PhotonSerializeUtil.ReadString(ms);
			this.max_percent = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.max_chains = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.max_panels = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
