/*
 * One effect slot of an accessory, with its passive effect id and two values. It is built from
 * positional values, from a dictionary, or read from a stream, and written back as a dictionary or
 * to a stream. The passive effect master and its localized description are looked up on first use
 * and kept for later reads.
 */
using System;
using System.IO;

using Jalvezo.Common;

using System.Collections.Generic;
using System.Collections;


namespace Peldaria
{

	/// <summary>
	/// An accessory effect.
	/// </summary>
	[Serializable]
	public class AccessoryEffect: IDLiteBase, IPhotonSerializable
	{
		private PassiveEffectMaster passiveEffect; // null should be ignored.
		private string effectDescription; // null should be ignored.

		public int pos;
		public int passive_effect_m_id;
		public int value1;
		public int value2;

		public AccessoryEffect() {}

		public AccessoryEffect(int pos, int passive_effect_m_id, int value1, int value2)
		{
			this.pos = pos;
			this.passive_effect_m_id = passive_effect_m_id;
			this.value1 = value1;
			this.value2 = value2;
		}

		/// <summary>
		/// Build specified instance.
		/// </summary>
		public AccessoryEffect(IDictionary dict)
		{
			// Reads the same keys that Serialize() writes, so a dictionary from Serialize rebuilds
			// an equal instance.
			this.pos = (int)ParseInt(IDLiteBase.GetItem(dict, "pos"));
			this.passive_effect_m_id = (int)ParseInt(IDLiteBase.GetItem(dict, "passive_effect_m_id"));
			this.value1 = (int)ParseInt(IDLiteBase.GetItem(dict, "value1"));
			this.value2 = (int)ParseInt(IDLiteBase.GetItem(dict, "value2"));
		}
		/// <summary>
		/// Gets the passive effect.
		/// </summary>
		/// <value>The passive effect.</value>
		public PassiveEffectMaster PassiveEffect {
			// Opens a connection only on the first read and keeps the result; a null result is
			// looked up again on the next read.
			get {
				if(passiveEffect == null) {
					using(var conn = new PassiveEffectMasterConnection()) {
						passiveEffect = conn.GetById(passive_effect_m_id);
					}
				}
				return passiveEffect;
			}
		}
        /// <summary>
        /// Gets the slot position.
        /// </summary>
        /// <value>The slot position.</value>
        public int SlotPosition {
			get {
				// pos is counted from 1, so pos 1 maps to slot 0.
				return this.pos - 1;
			}
		}

		/// <summary>
		/// 説明
		/// </summary>
		/// <value>The effect description.</value>
		public string EffectDescription {
			get {
				if (effectDescription == null) {
					// Only value1 fills the translated description; value2 is not used here.
					effectDescription = Localizer.Translate (PassiveEffect.description, value1);
				}
                return effectDescription;
			}
		}

		public override string ToString()
		{
			return "AccessoryEffect(pos=" + pos + ", passive_effect_m_id=" + passive_effect_m_id + ", value1=" + value1 +", value2=" + value2 + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>(){
				{ "pos", pos },
				{ "passive_effect_m_id", passive_effect_m_id },
				{ "value1", value1 },
				{ "value2", value2 },
			};
		}

		/// <summary>
		/// Writes four ints in a fixed order that Deserialize reads back in the same order;
		/// changing one without the other shifts every field.
		/// </summary>
		public void Serialize(MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, pos);
			PhotonSerializeUtil.Write(ms, passive_effect_m_id);
			PhotonSerializeUtil.Write(ms, value1);
			PhotonSerializeUtil.Write(ms, value2);
		}

		public void Deserialize(MemoryStream ms)
		{
			pos = PhotonSerializeUtil.ReadInt(ms);
			passive_effect_m_id = PhotonSerializeUtil.ReadInt(ms);
			value1 = PhotonSerializeUtil.ReadInt(ms);
			value2 = PhotonSerializeUtil.ReadInt(ms);
		}

	}
}
