/*
 * Holds one row of the item_m table and computes the values shown for an item. The constructor
 * immediately queries item-character bonus rows, which decide the bonus rate and the characters it
 * applies to. GetEffectValue picks a value by effect type, applying the bonus rate only for
 * powerup items used on a bonus target. ThumbDescription and Name pass the stored text through
 * Localizer. LoadAll runs the SELECT and creates one instance per row, which means one bonus query
 * per row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Peldaria
{
    public class ItemMaster : IThumbnail
    {
        /// <summary>
        /// Holds the bonus as a multiplier rather than a percentage; it stays 0 when there are no
        /// bonus rows, which makes IsBonusItem false.
        /// </summary>
        private float bonusRate;
        /// <summary>
        /// Stays null when there are no bonus rows; GetEffectValue reads it only after IsBonusItem
        /// is true.
        /// </summary>
        private IEnumerable<int> bonusTargetCharaMasterIds;

        public int id;
        public string name;

        public int rarity;

        public JobKind job_kind;

        public ItemEffectType effect_type;
        public int effect_value;

        public string thumbnail;
        public string description;

        public int sell_price;

        // 【ユニーク運アイテム】
        // 運が+1される
        private const int LuckItemEffectValue = 1;

        /// <summary>
        /// Every construction runs a database query through Initialize, so creating many items
        /// means many queries.
        /// </summary>
        public ItemMaster(int id, string name, int rarity, JobKind job_kind, ItemEffectType effect_type, int effect_value, string thumbnail, string description, int sell_price)
        {
            this.id = id;
            this.name = name;
            this.rarity = rarity;

            this.job_kind = job_kind;

            this.effect_type = effect_type;
            this.effect_value = effect_value;

            this.thumbnail = thumbnail;
            this.description = description;

            this.sell_price = sell_price;

            // ボーナスがのっているか。
            Initialize();
        }

        // Name, Rarity, ThumbDescriptionはIThumbnail実装。
        public string Title { get { return this.Name; } }

        /// <summary>
        /// The description receives the effect value and, for bonus items, the rate with one
        /// decimal, e.g. 1.5 becomes "1.5"; GetEffectValue is called with its default target id 0.
        /// </summary>
        public string ThumbDescription
        {
            get
            {
                if (IsBonusItem)
                {
                    string rate = string.Format("{0:0.0}", bonusRate);

                    return Localizer.Translate(description, GetEffectValue(), rate);
                }
                else {
                    return Localizer.Translate(description, GetEffectValue());
                }
            }
        }

        public int Rarity
        {
            get { return rarity; }
        }

        public int TargetJobMasterId
        {
            get
            {
                // ユニーク運アイテムの場合対象の職IDが大きい値として入っているのでそこから取得。
                return IsUniqueLuckItem ? effect_value : 0;
            }
        }

        /// <summary>
        /// A job_luck_up item counts as unique only when effect_value is positive, because that
        /// value holds the target job id.
        /// </summary>
        public bool IsUniqueLuckItem
        {
            get
            {
                return (effect_type == ItemEffectType.job_luck_up && effect_value > 0);
            }
        }

        public bool IsBonusItem
        {
            get
            {
                return  bonusRate > 0;
            }
        }

        private void Initialize()
        {
            using (var icbMc = new ItemCharacterBonusMasterConnection())
            {
                var itemCharacterBonuses = icbMc.GetByItemMasterId(this.id);

                // bonus_rate is read as a percentage: 150 becomes a multiplier of 1.5.
                if (itemCharacterBonuses.Any())
                {
                    // DBの仕様上キャラボーナスは複数作れるが有り得ないので、先頭を取る。
                    this.bonusRate = itemCharacterBonuses.First().bonus_rate / 100.0f;
                    // The ids of all bonus rows are kept as targets, even though only the first
                    // row's rate is used.
                    this.bonusTargetCharaMasterIds = itemCharacterBonuses.Select(m => m.character_m_id);
                }
            }
        }

        public int GetEffectValue(int targetCharaMasterId = 0)
        {
            if (this.effect_type == ItemEffectType.powerup)
            {
                // The && short-circuit keeps bonusTargetCharaMasterIds from being read while it is
                // null.
                if (this.IsBonusItem && this.bonusTargetCharaMasterIds.Any(id => id == targetCharaMasterId))
                {
                    // The result rounds up: effect_value 15 with rate 1.5 gives 22.5, which
                    // becomes 23.
                    return Mathf.CeilToInt(effect_value * bonusRate);
                }
                else
                {
                    return effect_value;
                }
            }

            else if (this.effect_type == ItemEffectType.sell_only)
            {
                // For sell_only items the reported effect is the sell price, not effect_value.
                return sell_price;
            }

            // ユニーク運アイテムの場合、効果値は固定値とする。
            else if (this.effect_type == ItemEffectType.job_luck_up)
            {
                return LuckItemEffectValue;
            }

            // 他は効果値無し。
            else
            {
                return 0;
            }
        }

        const string SELECT_STMT = "SELECT id, name, rarity, job_kind, effect_type, effect_value, thumbnail, description, sell_price FROM item_m";

        /// <summary>
        /// This is an iterator, so the query runs only when the result is first enumerated, and it
        /// runs again on each new enumeration.
        /// </summary>
        public static IEnumerable<ItemMaster> LoadAll(SqliteDatabase db, string whereClause = "")
        {
            DataTable data = null;
            // The clause text is appended as given after " WHERE "; an empty string selects every
            // row.
            if (whereClause != string.Empty)
            {
                data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
            }
            else
            {
                data = db.ExecuteQuery(SELECT_STMT);
            }

            if (data != null) {
                foreach (DataRow row in data.Rows)
                {
                    // Integer columns are read with a fallback of 0, which also applies to the
                    // enum casts.
                    yield return new ItemMaster(
                        row.GetInt("id", 0),
                        row.GetString("name"),
                        row.GetInt("rarity", 0),
                        (JobKind)row.GetInt("job_kind", 0),
                        (ItemEffectType)row.GetInt("effect_type", 0),
                        row.GetInt("effect_value", 0),
                        row.GetString("thumbnail"),
                        row.GetString("description"),
                        row.GetInt("sell_price", 0)
                    );
                }
            }
        }

        public override string ToString()
        {
            // Prints the raw, untranslated name and description fields.
            return
                "ItemMaster(" +
                  "id=" + id + ", " +
                  "name=" + name + ", " +
                  "rarity=" + rarity + ", " +
                  "job_kind=" + job_kind + ", " +
                  "effect_type=" + effect_type + ", " +
                  "effect_value=" + effect_value + ", " +
                  "thumbnail=" + thumbnail + ", " +
                  "description=" + description + ", " +
                  "sell_price=" + sell_price +
                ")";
        }

        public string Name
        {
            get
            {
                // Title returns this translated name.
                return Localizer.Translate(name);
            }
        }

        public string Description
        {
            get
            {
                return Localizer.Translate(description);
            }
        }
    }
}
