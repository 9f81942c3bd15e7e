/*
 * Links a person_id to one mail entry through a long id, the int person_id, a long mailtext_id and
 * an optional read flag. The flag is a nullable bool throughout. It is parsed with
 * ParseNullableBool, stored as is in the dictionary, and written and read as a nullable bool, so a
 * null value survives every conversion.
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
	public class PersonMailbox : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public long id;


		public int person_id;


		public long mailtext_id;


		/// <summary>
		/// Has three states: true, false and null. Code that reads it must handle null before
		/// treating it as a plain bool.
		/// </summary>
		public bool? has_read;


		public PersonMailbox()
		{}

		public PersonMailbox(long id, int person_id, long mailtext_id, bool? has_read)
		{
			this.id = id;
			this.person_id = person_id;
			this.mailtext_id = mailtext_id;
			this.has_read = has_read;
		}

		public PersonMailbox(IDictionary dict)
		{
			id = ParseLong(GetItem(dict, "id"));
			person_id = ParseInt(GetItem(dict, "person_id"));
			mailtext_id = ParseLong(GetItem(dict, "mailtext_id"));
			has_read = ParseNullableBool(GetItem(dict, "has_read"));
		}

		public override string ToString()
		{
			return "PersonMailbox(id=" + id + ", person_id=" + person_id + ", mailtext_id=" + mailtext_id + ", has_read=" + has_read + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["id"] = id;
			dict["person_id"] = person_id;
			dict["mailtext_id"] = mailtext_id;
			dict["has_read"] = has_read;
			return dict;
		}

		/// <summary>
		/// The order id, person_id, mailtext_id, has_read must match Deserialize, which mixes
		/// ReadLong and ReadInt to follow the field widths.
		/// </summary>
		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.person_id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.mailtext_id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.has_read);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.id = Jalvezo.Common.PhotonSerializeUtil.ReadLong(ms);
			this.person_id = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.mailtext_id = Jalvezo.Common.PhotonSerializeUtil.ReadLong(ms);
			this.has_read = Jalvezo.Common.PhotonSerializeUtil.ReadNullable<bool>(ms);
		}
	}
}
