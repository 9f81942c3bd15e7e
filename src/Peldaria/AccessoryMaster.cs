/*
 * Row of the accessory master table, loaded from SQLite, with localized text and effect
 * descriptions built on demand. LoadAll runs a fixed SELECT, optionally with a WHERE clause, and
 * yields one object per row. The effect masters are fetched by id on first access and kept.
 * EffectDescription combines the first effect's value with a second value whose source depends on
 * the first effect's type, then formats the localized description with both. Title,
 * ThumbDescription and Rarity expose these to IThumbnail users.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Peldaria
{
	public class AccessoryMaster: IThumbnail {
		public int id;
		public string name;
		public JobKind job_kind;
		public int rarity;
		public string description;
		public int passive_effect_m_id1;
		public int passive_effect_m_id2;
		public int effect1_value1;
		public int effect1_value2;
		public int effect2_value1;
		public int effect2_value2;
		public string thumbnail;
		public int sell_coin;
		public bool multiplay_only;
	    public int composition_effect_m_id;  // 合成効果ID(90000番台の物が対象、この装備をスキルにセットする度に発動する効果）
	    public string composition_description;  // 合成効果の説明 

        public AccessoryMaster(int id, string name, JobKind job_kind, int rarity, string description, int passive_effect_m_id1, int passive_effect_m_id2, int effect1_value1, int effect1_value2, int effect2_value1, int effect2_value2, string thumbnail, int sell_coin, bool multiplay_only, int composition_effect_m_id, string composition_description)
		{
			this.id = id;
			this.name = name;
			this.job_kind = job_kind;
			this.rarity = rarity;
			this.description = description;
			this.passive_effect_m_id1 = passive_effect_m_id1;
			this.passive_effect_m_id2 = passive_effect_m_id2;
			this.effect1_value1 = effect1_value1;
			this.effect1_value2 = effect1_value2;
			this.effect2_value1 = effect2_value1;
			this.effect2_value2 = effect2_value2;
			this.thumbnail = thumbnail;
			this.sell_coin = sell_coin;
			this.multiplay_only = multiplay_only;
            this.composition_effect_m_id = composition_effect_m_id;
            this.composition_description = composition_description;
        }

        /// <summary>
        /// Column order matches the constructor's parameter order, which LoadAll relies on when
        /// mapping rows.
        /// </summary>
        private const string SELECT_STMT = "SELECT"
            + " id,"
            + " name,"
            + " job_kind,"
            + " rarity,"
            + " description,"
            + " passive_effect_m_id1,"
            + " passive_effect_m_id2,"
            + " effect1_value1,"
            + " effect1_value2,"
            + " effect2_value1,"
            + " effect2_value2,"
            + " thumbnail,"
            + " sell_coin,"
            + " multiplay_only,"
            + " composition_effect_m_id,"
            + " composition_description"
            + " FROM accessory_m";

        /// <summary>
        /// Because this is an iterator, the query runs only when the result is first enumerated,
        /// and again on each new enumeration. whereClause is appended as text after " WHERE "; the
        /// default empty string runs the plain SELECT. A null result yields an empty sequence.
        /// </summary>
        public static IEnumerable<AccessoryMaster> LoadAll(SqliteDatabase db, string whereClause = "")
        {
            DataTable data = null;
            if (whereClause != String.Empty)
            {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            }
            else
            {
                data = db.ExecuteQuery(SELECT_STMT);
            }

            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    yield return new AccessoryMaster(
                       row.GetInt("id"),
                       row.GetString("name"),
                       (JobKind)row.GetInt("job_kind"),
                       row.GetInt("rarity"),
                       row.GetString("description"),
                       row.GetInt("passive_effect_m_id1"),
                       row.GetInt("passive_effect_m_id2"),
                       row.GetInt("effect1_value1"),
                       row.GetInt("effect1_value2"),
                       row.GetInt("effect2_value1"),
                       row.GetInt("effect2_value2"),
                       row.GetString("thumbnail"),
                       row.GetInt("sell_coin"),
                       row.GetBool("multiplay_only"),
                       row.GetInt("composition_effect_m_id"),
                       row.GetString("composition_description"));
                }
            }
        }

		public override string ToString()
		{
			return "AccessoryMaster(id=" + id + ", name=" + name + ", job_kind=" + job_kind + ", rarity=" + rarity + ", description=" + description + ", passive_effect_m_id1=" + passive_effect_m_id1 + ", passive_effect_m_id2=" + passive_effect_m_id2 + ", effect1_value1=" + effect1_value1 + ", effect1_value2=" + effect1_value2 + ", effect2_value1=" + effect2_value1 + ", effect2_value2=" + effect2_value2 + ", thumbnail=" + thumbnail + ", sell_coin=" + sell_coin + ", multiplay_only=" + multiplay_only + ", composition_effect_m_id=" + composition_effect_m_id + ", composition_description=" + composition_description + ")";

		}

		public string Title {
			get  {
				// Returns the localized name rather than the raw field.
				return Name;
			}
		}

		public string ThumbDescription {
			get {
				return EffectDescription;
			}
		}

		public int Rarity {
			get {
				return rarity;
			}
		}

		private PassiveEffectMaster effectMaster1;
		public PassiveEffectMaster EffectMaster {
			get {
				if (effectMaster1 == null) {
					using (var conn = new PassiveEffectMasterConnection()) {
						effectMaster1 = conn.GetById(passive_effect_m_id1);
					}
				}
				return effectMaster1;
			}
		}
		private PassiveEffectMaster effectMaster2;

		public PassiveEffectMaster EffectMaster2 {
			get {
                // An id of 0 means no second effect, so null is returned without a lookup.
                if (passive_effect_m_id2 == 0)
                    return null;

				if (effectMaster2 == null) {
					using (var conn = new PassiveEffectMasterConnection()) {
						effectMaster2 = conn.GetById(passive_effect_m_id2);
					}
				}
				return effectMaster2;
			}
		}

		private string effectDescription;

		/// <summary>
		/// The result is cached, but the check uses IsNullOrEmpty, so an empty translation is
		/// rebuilt on every read.
		/// </summary>
		public string EffectDescription {
			get {
				if (string.IsNullOrEmpty(effectDescription)) {
					string effectStr1 = GetEffectDiscriptionValue(EffectMaster.effect_type, effect1_value1);
					string effectStr2 = string.Empty;

					// For the three chain effect types the second value is effect1_value2 written
					// as an integer; for every other type it comes from the second effect, or
					// stays empty when there is none.
					switch (EffectMaster.effect_type) {
					case PassiveCharacterEffect.chain_atk_rate:
					case PassiveCharacterEffect.chain_atk_offset:
					case PassiveCharacterEffect.chain_to_heal:
						effectStr2 = effect1_value2.ToString();
						break;
					default:
						if (EffectMaster2 != null) {
							effectStr2 = GetEffectDiscriptionValue(EffectMaster2.effect_type, effect2_value1);
						}
						break;
					}
					effectDescription = Localizer.Translate(description, effectStr1, effectStr2);
				}
                return effectDescription;
			}
		}

		/// <summary>
		/// For inc_optime the value is divided by 100 and shown with one decimal, then ".0" is
		/// removed: 250 becomes "2.5" and 300 becomes "3". Other types use the integer as is.
		/// </summary>
		private string GetEffectDiscriptionValue(PassiveCharacterEffect type, int value)
		{
			string str;
			float num = value;
			if (type == PassiveCharacterEffect.inc_optime) {
				num /= 100f;
				str = num.ToString ("F1");
				str = str.Replace(".0",string.Empty);

			} else {
				str = value.ToString ();
			}
			return str;
		}

        /// <summary>
        /// Name, Description and CompositionDescription translate on every read; only
        /// EffectDescription is cached.
        /// </summary>
        public string Name
        {
            get
            {
                return Localizer.Translate(name);
            }
        }

        public string Description
        {
            get
            {
                return Localizer.Translate (description);
            }
        }

        public string CompositionDescription
        {
            get
            {
                return Localizer.Translate(composition_description);
            }
        }

    }
}
