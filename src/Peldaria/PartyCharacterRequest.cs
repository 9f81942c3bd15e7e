/*
 * Describes one character slot sent in a party request: a long stack_id plus two int ids. It
 * converts to a dictionary and to a fixed-order binary form. The widths matter in the binary form,
 * where stack_id is written and read as a long and the other two as ints. Changing a field's type
 * must therefore be matched in both Serialize and Deserialize.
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
	public class PartyCharacterRequest : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public long stack_id;


		public int job_m_id;


		public int accessory_id;


		public PartyCharacterRequest()
		{}

		public PartyCharacterRequest(long stack_id, int job_m_id, int accessory_id)
		{
			this.stack_id = stack_id;
			this.job_m_id = job_m_id;
			this.accessory_id = accessory_id;
		}

		public PartyCharacterRequest(IDictionary dict)
		{
			stack_id = ParseLong(GetItem(dict, "stack_id"));
			job_m_id = ParseInt(GetItem(dict, "job_m_id"));
			accessory_id = ParseInt(GetItem(dict, "accessory_id"));
		}

		public override string ToString()
		{
			return "PartyCharacterRequest(stack_id=" + stack_id + ", job_m_id=" + job_m_id + ", accessory_id=" + accessory_id + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["stack_id"] = stack_id;
			dict["job_m_id"] = job_m_id;
			dict["accessory_id"] = accessory_id;
			return dict;
		}

		/// <summary>
		/// The order stack_id, job_m_id, accessory_id must match Deserialize exactly.
		/// </summary>
		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.stack_id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.job_m_id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.accessory_id);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.stack_id = Jalvezo.Common.PhotonSerializeUtil.ReadLong(ms);
			this.job_m_id = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.accessory_id = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
