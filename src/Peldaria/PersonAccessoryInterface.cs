/*
 * Holds one accessory record: a long id, its master id, the list of slot effects and a long
 * last_added_at. The effect list is handled through its element type in each form. The dictionary
 * constructor builds one AccessoryEffect per element, Serialize() uses SerializeList, and the
 * binary methods use WriteClassList and ReadClassList.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using Jalvezo.Common;



using UO = UnityEngine.Object;

// インターフェイスとしてしか使われないアクセサリ情報
namespace Peldaria
{
	[System.Serializable]
	public class PersonAccessoryInterface : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		/// <summary>
		/// Stored as a long in every form, and Deserialize reads it with ReadLong, so changing its
		/// type also means changing the reader.
		/// </summary>
		public long id;


		public int accessory_m_id;


		public List<AccessoryEffect> slot_effects;


		public long last_added_at;


		public PersonAccessoryInterface()
		{}

		public PersonAccessoryInterface(long id, int accessory_m_id, List<AccessoryEffect> slot_effects, long last_added_at)
		{
			this.id = id;
			this.accessory_m_id = accessory_m_id;
			this.slot_effects = slot_effects;
			this.last_added_at = last_added_at;
		}

		public PersonAccessoryInterface(IDictionary dict)
		{
			id = ParseLong(GetItem(dict, "id"));
			accessory_m_id = ParseInt(GetItem(dict, "accessory_m_id"));
			slot_effects = GetList<AccessoryEffect>(dict, "slot_effects", o => new AccessoryEffect((IDictionary)o));
			last_added_at = ParseLong(GetItem(dict, "last_added_at"));
		}

		public override string ToString()
		{
			return "PersonAccessoryInterface(id=" + id + ", accessory_m_id=" + accessory_m_id + ", slot_effects=" + slot_effects + ", last_added_at=" + last_added_at + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["id"] = id;
			dict["accessory_m_id"] = accessory_m_id;
			dict["slot_effects"] = SerializeList(slot_effects);
			dict["last_added_at"] = last_added_at;
			return dict;
		}

		/// <summary>
		/// The list sits between two scalar fields, so last_added_at can only be read correctly
		/// once ReadClassList has consumed what WriteClassList produced. Keep these four calls in
		/// the same order in both methods.
		/// </summary>
		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.accessory_m_id);
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, this.slot_effects);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.last_added_at);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.id = Jalvezo.Common.PhotonSerializeUtil.ReadLong(ms);
			this.accessory_m_id = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.slot_effects = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<AccessoryEffect>(ms);
			this.last_added_at = Jalvezo.Common.PhotonSerializeUtil.ReadLong(ms);
		}
	}
}
