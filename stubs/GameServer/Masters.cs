// Stand-in for the game's server: the server's own master data. What the client database holds
// (characters, their jobs, items, accessories, quest areas and stages) is read from it; what only
// the server's answers carry (job rarities, enemies, gachas, shop contents, special areas, login
// bonus rounds, bingo cards) is the small set below.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public class JobDef { public int Id; public int Kind; public int Rarity; public int NextJobId; }
    public class StageDef { public int Id; public int AreaId; public int Difficulty; public int PersonExp; public int Coin; public int DropItemId; }
    public class GachaDef { public int Id; public int Type; public string Title; public int CostType; public int CostId; public int Price; public int BulkCount; public int BulkPrice; public int[] CharacterIds; public int[] AccessoryIds; }
    public class ShopDef { public int Id; public int ContentType; public int ContentId; public int Amount; public int CostType; public int Cost; }
    public class ExchangeDef { public int Id; public int ShopId; public int ItemId; public int Require; public int ContentType; public int ContentId; public int Amount; public int Limit; }

    public class Masters
    {
        public readonly ClientDb Db;
        public readonly Dictionary<int, JobDef> Jobs = new Dictionary<int, JobDef>();
        /// <summary>character_m_id to its jobs (character_parameter_m), in job order.</summary>
        public readonly Dictionary<int, List<int>> CharacterJobs = new Dictionary<int, List<int>>();
        public readonly List<int> CharacterIds = new List<int>();
        public readonly Dictionary<int, Dictionary<string, object>> Items = new Dictionary<int, Dictionary<string, object>>();
        public readonly Dictionary<int, Dictionary<string, object>> Accessories = new Dictionary<int, Dictionary<string, object>>();
        public readonly List<StageDef> Stages = new List<StageDef>();
        public readonly List<int> PersonLevelExp = new List<int>();
        public readonly int MainCharacterId;
        public readonly int StaminaMax;
        public readonly int StaminaSeconds;
        public readonly int StaminaCost;
        public readonly int CoinRate, ExpPerStone;
        // Every job's master bonus: passive effect 1 (its effect type, MasterBonusType) by 5 percent, and accessory 1.
        public const int MasterBonusEffect = 1, MasterBonusValue = 5;
        public readonly int MasterBonusType;
        /// <summary>Powerup items' bonus rate (percent) for a character: item id * 1000 + character id.</summary>
        public readonly Dictionary<int, int> ItemBonus = new Dictionary<int, int>();

        public readonly List<GachaDef> Gachas = new List<GachaDef> {
            new GachaDef { Id = 1, Type = 1, Title = "GACHA_TITLE_1", CostType = 3, Price = 5, BulkCount = 10, BulkPrice = 45, CharacterIds = new[] { 2, 3, 4, 5 }, AccessoryIds = new int[0] },
            // The accessory set is ten and one (the multiple effect shows eleven flasks).
            new GachaDef { Id = 2, Type = 2, Title = "GACHA_TITLE_2", CostType = 5, Price = 1000, BulkCount = 11, BulkPrice = 9000, CharacterIds = new int[0], AccessoryIds = new[] { 1, 2, 3 } },
            new GachaDef { Id = 4, Type = 3, Title = "GACHA_TITLE_4", CostType = 3, Price = 10, BulkCount = 10, BulkPrice = 90, CharacterIds = new[] { 4, 5 }, AccessoryIds = new int[0] },
            new GachaDef { Id = 3, Type = 4, Title = "GACHA_TITLE_3", CostType = 2, CostId = 20, Price = 1, BulkCount = 1, BulkPrice = 1, CharacterIds = new[] { 3, 5 }, AccessoryIds = new int[0] },
        };
        public readonly List<ShopDef> Shop = new List<ShopDef> {
            new ShopDef { Id = 1, ContentType = 2, ContentId = 1, Amount = 1, CostType = 1, Cost = 10 },
            new ShopDef { Id = 2, ContentType = 2, ContentId = 10, Amount = 1, CostType = 2, Cost = 1000 },
            new ShopDef { Id = 3, ContentType = 2, ContentId = 2, Amount = 1, CostType = 2, Cost = 500 },
        };
        public readonly List<ExchangeDef> Exchange = new List<ExchangeDef> {
            new ExchangeDef { Id = 1, ShopId = 1, ItemId = 30, Require = 3, ContentType = 2, ContentId = 20, Amount = 1, Limit = 5 },
            new ExchangeDef { Id = 2, ShopId = 1, ItemId = 30, Require = 1, ContentType = 5, ContentId = 0, Amount = 500, Limit = 0 },
            new ExchangeDef { Id = 3, ShopId = 1, ItemId = 30, Require = 5, ContentType = 11, ContentId = 5, Amount = 102, Limit = 1 },
        };
        /// <summary>Products of the stone shop (store ids), stone per product.</summary>
        public readonly List<KeyValuePair<string, int>> Products = new List<KeyValuePair<string, int>> {
            new KeyValuePair<string, int>("stone_1", 1), new KeyValuePair<string, int>("stone_10", 12),
        };

        public Masters(ClientDb db)
        {
            Db = db;
            foreach (var r in db.Query("SELECT id FROM character_m ORDER BY id")) {
                CharacterIds.Add(Int(r["id"]));
            }
            foreach (var r in db.Query("SELECT character_m_id, job_m_id FROM character_parameter_m ORDER BY character_m_id, job_m_id")) {
                int c = Int(r["character_m_id"]), j = Int(r["job_m_id"]);
                if (!CharacterJobs.ContainsKey(c)) { CharacterJobs[c] = new List<int>(); }
                CharacterJobs[c].Add(j);
                if (!Jobs.ContainsKey(j)) {
                    // Job ids: rarity is (id / 100) + 2, kind the last digit (1 attacker, 2 wizard, 3 shooter).
                    Jobs[j] = new JobDef { Id = j, Rarity = j / 100 + 2, Kind = Math.Min(j % 10, 3) };
                }
            }
            foreach (var j in Jobs.Values) {
                var next = Jobs.Values.Where(o => o.Rarity == j.Rarity + 1 && (o.Kind == j.Kind || o.Rarity == 5)).OrderBy(o => o.Id).FirstOrDefault();
                j.NextJobId = next == null ? 0 : next.Id;
            }
            foreach (var r in db.Query("SELECT * FROM item_m")) { Items[Int(r["id"])] = r; }
            foreach (var r in db.Query("SELECT * FROM accessory_m")) { Accessories[Int(r["id"])] = r; }
            // Area 99 is the tutorial quest's stage, on no map.
            foreach (var r in db.Query("SELECT area_id, stage_id, difficulty FROM quest_stage_const_m WHERE area_id <> 99 ORDER BY area_id, difficulty, stage_id")) {
                int stage = Int(r["stage_id"]);
                Stages.Add(new StageDef { Id = stage, AreaId = Int(r["area_id"]), Difficulty = Int(r["difficulty"]),
                    PersonExp = 10 * (stage % 100), Coin = 100 * (stage % 100), DropItemId = 1 + stage % 3 });
            }
            foreach (var r in db.Query("SELECT level_exp FROM person_level_m ORDER BY level")) { PersonLevelExp.Add(Int(r["level_exp"])); }
            var consts = db.Query("SELECT constant_key, constant_value FROM constant_m").ToDictionary(r => (string)r["constant_key"], r => Int(r["constant_value"]));
            MainCharacterId = consts["MainCharacterIdKey"];
            StaminaMax = consts["StaminaRegenerableMax"];
            StaminaSeconds = consts["StaminaRegenarateDuration"];
            StaminaCost = consts["StaminaRegenerationCost"];
            CoinRate = consts["JOB_ITEM_GETEXP_COIN_RATE"];
            ExpPerStone = consts["JOB_STONE_TO_EXP"];
            MasterBonusType = Int(db.Query("SELECT id, effect_type FROM passive_effect_m").First(r => Int(r["id"]) == MasterBonusEffect)["effect_type"]);
            foreach (var r in db.Query("SELECT item_m_id, character_m_id, bonus_rate FROM item_character_bonus_m")) {
                ItemBonus[Int(r["item_m_id"]) * 1000 + Int(r["character_m_id"])] = Int(r["bonus_rate"]);
            }
        }

        public static int Int(object o) { return o == null ? 0 : Convert.ToInt32(o); }

        public int MaxLevel(int rarity) { return 10 + 10 * (rarity - 2); }
        // A job's total exp at a level, as the client's JobUtil reckons it from exp_coefficient (100).
        public int TotalExp(int level) { return level <= 1 ? 0 : 100 * (level - 1) * (level - 1); }

        /// <summary>A stage is named by its area, its number there and its difficulty.</summary>
        public StageDef Stage(int areaId, int stageId, int difficulty)
        {
            return Stages.FirstOrDefault(s => s.AreaId == areaId && s.Id == stageId && s.Difficulty == difficulty);
        }

        public int PersonLevel(int exp)
        {
            int level = 1;
            for (int i = 0; i < PersonLevelExp.Count; i++) {
                if (exp >= PersonLevelExp[i]) { level = i + 1; }
            }
            return level;
        }

        // ---- wire forms of server-side masters ----

        public Dictionary<string, object> JobMaster(int jobId)
        {
            JobDef j;
            if (!Jobs.TryGetValue(jobId, out j)) { j = new JobDef { Id = jobId, Kind = 1, Rarity = 3 }; }
            var arousal = new List<object>();
            if (j.Rarity >= 4) {
                arousal.Add(Wire.Dict("pos", 1, "description", "AROUSAL_SKILL_DESCRIPTION_1", "unlock_target_job_m_ids", new List<object> { j.Id }, "arousal_skill_m_id", 1));
            }
            return Wire.Dict("id", j.Id, "kind", j.Kind, "rarity", j.Rarity,
                "rarity_master", Wire.Dict("max_level", MaxLevel(j.Rarity), "convert_medal", 10 * j.Rarity, "max_luck", 10 * j.Rarity,
                    "exp_coefficient", 100, "evolve_coin", 1000 * j.Rarity, "luck_bonus_medal", j.Rarity),
                "max_exp", TotalExp(MaxLevel(j.Rarity)),
                "evolve_material_dict", j.NextJobId == 0 ? new List<object>() : new List<object> { Wire.Dict("item_m_id", 10, "amount", j.Rarity - 2) },
                "master_bonus", Wire.Dict("master_accessory_m_id", 1, "accessory_amount", 1, "passive_effect_m_id", MasterBonusEffect, "passive_effect_value", MasterBonusValue),
                "arousal_skill_assign", arousal);
        }

        public static Dictionary<string, object> Incentive(int id, string title, int contentType, int contentId, int amount)
        {
            return Wire.Dict("id", id, "title", title, "description", title, "content_list", new List<object> { Wire.Content(contentType, contentId, amount) });
        }

        public Dictionary<string, object> GachaMaster(GachaDef g)
        {
            var chars = new List<object>();
            // Each featured character is shown in its top job, the rare draw.
            foreach (var c in g.CharacterIds) { chars.Add(Wire.Dict("character_m_id", c, "job_m", JobMaster(CharacterJobs[c][CharacterJobs[c].Count - 1]))); }
            return Wire.Dict("id", g.Id, "gacha_type", g.Type, "title", g.Title, "description", g.Title, "cost_type", g.CostType,
                "price", g.Price, "bulk_count", g.BulkCount, "bulk_price", g.BulkPrice,
                "feature", Wire.Dict("characters", chars, "accessory_ids", g.AccessoryIds.Cast<object>().ToList()),
                "webview_id", null, "banner_img", "gacha_banner_" + g.Id, "background_img", "gacha_bg_" + g.Id);
        }

        public Dictionary<string, object> GachaContent(GachaDef g, int contentType, int id)
        {
            bool chara = contentType == 1;
            return Wire.Dict("gacha_m_id", g.Id, "gacha_item_type", contentType, "character_m_id", chara ? (object)id : null,
                "job_m", chara ? JobMaster(CharacterJobs[id][0]) : null, "accessory_m_id", chara ? 0 : id);
        }

        public List<object> EnemyGroups(StageDef s)
        {
            var groups = new List<object>();
            int scale = s == null ? 1 : Math.Max(1, s.Id % 100);
            // The stage to lose, area 1's stage 2 (normal): its enemies live some turns (25 times the life) and hit three times
            // as hard, enough to defeat a party.
            int hit = s != null && s.AreaId == 1 && s.Id == 2 && s.Difficulty == 1 ? 3 : 1, life = hit == 1 ? 1 : 25;
            groups.Add(Wire.Dict("enemy_list", new List<object> { Enemy(1, 1, 20 * scale * life, 50 * scale * hit, 2), Enemy(2, 2, 20 * scale * life, 60 * scale * hit, 3) }));
            groups.Add(Wire.Dict("enemy_list", new List<object> { Enemy(3, 3, 40 * scale * life, 90 * scale * hit, 3) }));
            return groups;
        }

        private static Dictionary<string, object> Enemy(long id, int model, int hp, int attack, int turn)
        {
            var action = Wire.Dict("id", id, "name", "ENEMY_ACTION_" + id, "description", "ENEMY_ACTION_" + id, "trigger", 99, "trigger_value", 0,
                "target_type", 1, "target_value", 1, "effect_type_values", new List<object> { Wire.Dict("type", 1, "value1", attack, "value2", 0) },
                "effect_name", "1", "panel_effect_m_id", 0);
            return Wire.Dict("id", id, "model_id", model, "hp", hp, "attack", attack, "defence", 10, "turn", turn,
                "efficient_knight", 3, "efficient_wizard", model == 2 ? 4 : 3, "efficient_gunner", model == 3 ? 2 : 3, "actions", new List<object> { action });
        }

        public Dictionary<string, object> SpecialArea()
        {
            return Wire.Dict("id", 101, "image", "special_area_101", "description", "QUEST_AREA_NAME_101", "message", "QUEST_AREA_NAME_101",
                "weekday", 0, "open_span_minute", 1440, "play_limit", 3, "area_id_cap", 1, "webview_id", "", "display_order", 1,
                "ticket_item_m_id", 21);
        }

        public Dictionary<string, object> ExchangeShopMaster(long now)
        {
            return Wire.Dict("id", 1, "title", "EXCHANGE_SHOP_TITLE_1", "image", "exchange_shop_1", "webview_id", "", "item_m_id", 30, "release_end", now + 30L * 86400);
        }
    }
}
