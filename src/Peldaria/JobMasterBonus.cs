/*
 * Describes a bonus entry for a job master: an accessory id with an amount, and a passive effect
 * id with a value. The constructors only store these four integers. The accessory record and the
 * HP/attack rate category are looked up from the database on first access and cached in private
 * fields. Only the four integers are serialized, either to a dictionary or in fixed order to a
 * stream, so the cached lookups are rebuilt on demand after loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo;
using Jalvezo.Common;
using IO = System.IO;

namespace Peldaria
{
    [Serializable]
    public class JobMasterBonus : IDLiteBase, IPhotonSerializable
    {
        /// <summary>
        /// Cache behind Accessory; it is not serialized.
        /// </summary>
        private AccessoryMaster accessoryMaster;
        public int master_accessory_m_id;
        public int accessory_amount;
        /// <summary>
        /// null means the category has not been computed yet; a non-null value is never recomputed.
        /// </summary>
        private EffectRateType? rateType;

        /// <summary>
        /// Groups passive effects by the stat a rate applies to; every effect type other than hp_up
        /// and atk_up falls into None.
        /// </summary>
        public enum EffectRateType
        {
            None,
            Hp,
            Atk
        }

        public int passive_effect_m_id;
        public int passive_effect_value;

        /// <summary>
        /// None of the constructors touch the database; both lookups wait until a property is first
        /// read.
        /// </summary>
        public JobMasterBonus()
        {
        }

        public JobMasterBonus(int master_accessory_m_id, int accessory_amount, int passive_effect_m_id, int passive_effect_value)
        {
            this.master_accessory_m_id = master_accessory_m_id;
            this.accessory_amount = accessory_amount;
            this.passive_effect_m_id = passive_effect_m_id;
            this.passive_effect_value = passive_effect_value;
        }
        public JobMasterBonus(IDictionary dict)
        {
            master_accessory_m_id = ParseInt(GetItem(dict, "master_accessory_m_id"));
            accessory_amount = ParseInt(GetItem(dict, "accessory_amount"));
            passive_effect_m_id = ParseInt(GetItem(dict, "passive_effect_m_id"));
            passive_effect_value = ParseInt(GetItem(dict, "passive_effect_value"));
        }

        public int Id {
            get
            {
                return this.master_accessory_m_id;
            }
        }

        public int Amount
        {
            get {
                return this.accessory_amount;
            }
        }

        public AccessoryMaster Accessory
        {
            get {
                // If GetById returns null, the query runs again on every read.
                if (accessoryMaster == null)
                {
                    using (var amConn = new AccessoryMasterConnection())
                    {
                        accessoryMaster = amConn.GetById(master_accessory_m_id);
                    }
                }

                return accessoryMaster;
            }
        }

        public EffectRateType RateType
        {
            get
            {
                // The result is computed once; changing passive_effect_m_id later, or calling
                // Deserialize, does not reset the cached value.
                if (!rateType.HasValue)
                {
                    PassiveCharacterEffect effectType;

                    using (PassiveEffectMasterConnection pemConn = new PassiveEffectMasterConnection())
                    {
                        effectType = pemConn.GetById(passive_effect_m_id).effect_type;
                    }

                    switch (effectType)
                    {
                        case PassiveCharacterEffect.hp_up:
                            rateType = EffectRateType.Hp;
                            break;
                        case PassiveCharacterEffect.atk_up:
                            rateType = EffectRateType.Atk;
                            break;
                        default:
                            rateType = EffectRateType.None;
                            break;
                    }
                }

                return rateType.Value;
            }
        }

        public override string ToString()
        {
            return
                "JobMasterBonus(" +
                  "master_accessory_m_id=" + master_accessory_m_id + ", " +
                  "accessory_amount=" + accessory_amount + ", " +
                  "passive_effect_m_id=" + passive_effect_m_id + ", " +
                  "passive_effect_value=" + passive_effect_value +
                ")";
        }

        /// <summary>
        /// Keys match the dictionary constructor, and the cached lookups are omitted.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                { "master_accessory_m_id", this.master_accessory_m_id },
                { "accessory_amount", this.accessory_amount },
                { "passive_effect_m_id", this.passive_effect_m_id },
                { "passive_effect_value", this.passive_effect_value }
            };
        }
        /// <summary>
        /// Deserialize reads the same four integers in this exact order.
        /// </summary>
        public void Serialize(IO.MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, this.master_accessory_m_id);
            PhotonSerializeUtil.Write(ms, this.accessory_amount);
            PhotonSerializeUtil.Write(ms, this.passive_effect_m_id);
            PhotonSerializeUtil.Write(ms, this.passive_effect_value);
        }
        public void Deserialize(IO.MemoryStream ms)
        {
            this.master_accessory_m_id = PhotonSerializeUtil.ReadInt(ms);
            this.accessory_amount = PhotonSerializeUtil.ReadInt(ms);
            this.passive_effect_m_id = PhotonSerializeUtil.ReadInt(ms);
            this.passive_effect_value = PhotonSerializeUtil.ReadInt(ms);
        }
    }
}
