/*
 * Represents one accessory a player owns: its id, accessory master id, slot effects and last-added
 * timestamp. The master record is loaded from AccessoryMasterConnection on first use and cached.
 * SellCoin and TypeIsAnyOf are both derived from that master record. The accessory converts to and
 * from a dictionary and a Photon MemoryStream in a fixed field order.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Jalvezo.Common;
using UnityEngine;

namespace Peldaria {
	[System.Serializable]
	public class PersonAccessory : IDLiteBase, IPhotonSerializable {
		private const string SaleRateKeyPreffix = "EQUIP_SELL_RATE_";
		/// <summary>
		/// Cache for MasterData. It stays null until first read, and again if the lookup returns
		/// null, in which case the next read queries the database again.
		/// </summary>
		private AccessoryMaster masterData;

		public long id;
		public int accessory_m_id;
		public List<AccessoryEffect> slot_effects; 
		public long last_added_at;

		/// <summary>
		/// empty constructor
		/// </summary>
		public PersonAccessory() { }

		public PersonAccessory(long id, int accessory_m_id, List<AccessoryEffect> slot_effects, long last_added_at)
		{
			this.id = id;
			this.accessory_m_id = accessory_m_id;
			this.slot_effects = slot_effects;
			this.last_added_at = last_added_at;
		}
		
		public PersonAccessory(IDictionary dict) {
			id = ParseLong(GetItem(dict, "id"));
			accessory_m_id = ParseInt(GetItem(dict, "accessory_m_id"));
			this.slot_effects = GetList<AccessoryEffect>(dict, "slot_effects", o => new AccessoryEffect((IDictionary)o));
			last_added_at = ParseLong(GetItem(dict, "last_added_at"));
		}

		public AccessoryMaster MasterData {
			get	{
				if (masterData == null) {
					using (var accessoryDb = new AccessoryMasterConnection()) {
						masterData = accessoryDb.GetById(accessory_m_id);
					}
				}
				return masterData;
			}
		}

		/// <summary>
		/// With slot effects, the master price is scaled by a percentage constant keyed by the
		/// effect count. For example, sell_coin 1000 with 2 effects reads EQUIP_SELL_RATE_2; if
		/// that were 80, the result is 1000 * 80 / 100 = 800. Multiplying before dividing keeps
		/// precision, and integer division truncates any remainder.
		/// </summary>
		public int SellCoin
		{
			get 
			{
				if(slot_effects.Count > 0)
				{
					int rate = ConstantManager.GetValue(SaleRateKeyPreffix + slot_effects.Count.ToString());
					return MasterData.sell_coin * rate / 100;
				}

				return MasterData.sell_coin;
			}
		}

		/// <summary>
		/// Compares the master's single effect type against each argument. A null array or an empty
		/// list returns false.
		/// </summary>
		public bool TypeIsAnyOf(params PassiveCharacterEffect[] effectType)
		{
			if (effectType == null)
			{
				return false;
			}

			for (var i = 0; i < effectType.Length; i++) 
			{
				if (MasterData.EffectMaster.effect_type == effectType[i])
				{
					return true;
				}
			}

			return false;
		}

		public override string ToString() {
			return "PersonAccessory(id=" + id + ", accessory_m_id=" + accessory_m_id + ", slot_effects=" + slot_effects + ", last_added_at=" + last_added_at + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>( ){
				{"id", id}, 
				{"accessory_m_id", accessory_m_id}, 
				{"slot_effects", SerializeList(slot_effects)},
				{"last_added_at", last_added_at}};
		}

		#region IPhotonSerializable implementation
		public void Serialize (MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, id);
			PhotonSerializeUtil.Write(ms, accessory_m_id);
			PhotonSerializeUtil.WriteClassList(ms, slot_effects);
			PhotonSerializeUtil.Write(ms, last_added_at);
		}

		/// <summary>
		/// Reads long, int, class list and long in the same order Serialize(MemoryStream) writes
		/// them.
		/// </summary>
		public void Deserialize (MemoryStream ms) {
			id = PhotonSerializeUtil.ReadLong(ms);
			accessory_m_id = PhotonSerializeUtil.ReadInt(ms);
			slot_effects = PhotonSerializeUtil.ReadClassList<AccessoryEffect>(ms);
			last_added_at = PhotonSerializeUtil.ReadLong(ms);
		}
		#endregion
	}
}
