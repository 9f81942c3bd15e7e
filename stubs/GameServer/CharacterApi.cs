// Stand-in for the game's server: characters, jobs, party, items, accessories and gachas.
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;

namespace GameServer
{
    public static partial class Api
    {
        private static List<object> Chars(Call c, IEnumerable<Chara> cs) { return cs.Select(x => (object)Wire.Character(c.State, c.Account, x)).ToList(); }

        private static void RegisterCharacters()
        {
            On("/character/list", c => Wire.Dict("characters", Chars(c, c.Account.Characters)));
            On("/character/detail", c => Wire.Dict("characters", Chars(c, c.Has("stack_id") ? new[] { c.Account.Character(c.Long("stack_id")) } : c.Account.Characters.ToArray())));
            On("/character/powerup", c => {
                var a = c.Account;
                var chara = a.Character(c.Long("stack_id"));
                if (c.Has("job_m_id")) { SwitchJob(chara, c.Int("job_m_id")); }
                // Powerup items give their exp, raised (rounded up) for the characters they favour; the coin is the
                // items' plain exp at JOB_ITEM_GETEXP_COIN_RATE percent, as the client reckons both. Nothing is spent
                // unless all of it can be.
                int exp = 0, plain = 0;
                var used = new List<int[]>();
                foreach (var m in c.List("material").OfType<Dictionary<string, object>>()) {
                    int item = Masters.Int(m.ContainsKey("item_m_id") ? m["item_m_id"] : m["id"]);
                    int amount = Masters.Int(m.ContainsKey("amount") ? m["amount"] : m["count"]);
                    Dictionary<string, object> im;
                    int have, rate;
                    if (!c.State.Masters.Items.TryGetValue(item, out im) || Masters.Int(im["effect_type"]) != 11) { throw new ApiException(ErrorCode.MATERIAL_ITEM_MISMATCH); }
                    if (!a.Items.TryGetValue(item, out have) || have < amount) { throw new ApiException(ErrorCode.BAD_REQUEST); }
                    if (!c.State.Masters.ItemBonus.TryGetValue(item * 1000 + chara.CharacterId, out rate)) { rate = 100; }
                    exp += (Masters.Int(im["effect_value"]) * rate + 99) / 100 * amount;
                    plain += Masters.Int(im["effect_value"]) * amount;
                    used.Add(new[] { item, amount });
                }
                c.State.Pay(a, 5, 0, plain * c.State.Masters.CoinRate / 100);
                foreach (var u in used) { c.State.UseItem(a, u[0], u[1]); }
                var bonus = c.State.AddJobExp(a, chara, exp);
                return Wire.Dict("character", Wire.Character(c.State, a, chara), "master_bonus", bonus == null ? null : Wire.Accessory(bonus), "current_coin", a.Coin);
            });
            On("/character/add_exp_by_stone", c => {
                var a = c.Account;
                var chara = c.Has("stack_id") ? a.Character(c.Long("stack_id")) : a.Characters.First(x => x.Jobs.Any(j => j.JobId == c.Int("job_m_id")));
                if (c.Has("job_m_id")) { SwitchJob(chara, c.Int("job_m_id")); }
                // Each level costs its exp in stones (JOB_STONE_TO_EXP exp a stone, rounded up), as the client reckons.
                var job = chara.Jobs.First(j => j.JobId == chara.CurrentJob);
                int exp = 0, stones = 0;
                for (int level = job.Level + 1; level <= Math.Min(job.Level + Math.Max(1, c.Int("level_step", 1)), c.State.Masters.MaxLevel(c.State.Masters.Jobs[job.JobId].Rarity)); level++) {
                    int step = c.State.Masters.TotalExp(level) - Math.Max(job.Exp, c.State.Masters.TotalExp(level - 1));
                    exp += step;
                    stones += (step + c.State.Masters.ExpPerStone - 1) / c.State.Masters.ExpPerStone;
                }
                c.State.Pay(a, 3, 0, stones);
                var bonus = c.State.AddJobExp(a, chara, exp);
                return Wire.Dict("character", Wire.Character(c.State, a, chara), "master_bonus", bonus == null ? null : Wire.Accessory(bonus), "remain_stone", a.Stone + a.PurchasedStone);
            });
            On("/character/evolve", c => {
                var a = c.Account;
                var chara = a.Character(c.Long("stack_id"));
                int target = c.Int("target_job_m_id");
                if (!c.State.Masters.CharacterJobs[chara.CharacterId].Contains(target) || chara.Jobs.Any(j => j.JobId == target)) {
                    throw new ApiException(ErrorCode.INVALID_JOB_TARGET);
                }
                var targetDef = c.State.Masters.Jobs[target];
                var parent = chara.Jobs.Select(j => c.State.Masters.Jobs[j.JobId]).FirstOrDefault(d => d.Rarity == targetDef.Rarity - 1);
                if (parent == null) { throw new ApiException(ErrorCode.NOT_FOUND_BASE_JOB); }
                if (chara.Jobs.First(j => j.JobId == parent.Id).Level < c.State.Masters.MaxLevel(parent.Rarity)) { throw new ApiException(ErrorCode.NOT_ENOUGH_MAX_JOB); }
                // What the target job's master asks (evolve_material_dict, rarity_master.evolve_coin).
                if (targetDef.NextJobId != 0) { c.State.UseItem(a, 10, targetDef.Rarity - 2); }
                c.State.Pay(a, 5, 0, 1000 * targetDef.Rarity);
                chara.Jobs.Add(new JobState { JobId = target, CreatedAt = c.State.Now });
                chara.CurrentJob = target;
                return Ok();
            });
            On("/character/job_tree", c => {
                var chara = c.Account.Character(c.Long("stack_id"));
                // Key n holds the jobs of rarity n + 1 (the client's layer n + 1 is a rarity), each as [parent job, job].
                var tree = new Dictionary<string, object>();
                var jobs = c.State.Masters.CharacterJobs[chara.CharacterId].Select(id => c.State.Masters.Jobs[id]).ToList();
                foreach (var layer in jobs.GroupBy(j => j.Rarity).OrderBy(g => g.Key)) {
                    var nodes = new List<object>();
                    foreach (var j in layer) {
                        var parents = jobs.Where(p => p.Rarity == j.Rarity - 1).ToList();
                        var parent = parents.FirstOrDefault(p => p.Kind == j.Kind) ?? parents.FirstOrDefault();
                        nodes.Add(new List<object> { parent == null ? 0 : parent.Id, j.Id });
                    }
                    tree[(layer.Key - 1).ToString()] = nodes;
                }
                return Wire.Dict("job_tree_dict", tree, "character", Wire.Character(c.State, c.Account, chara, true));
            });
            On("/character/set_arousal_skill", c => {
                var chara = c.Account.Character(c.Long("stack_id"));
                var job = chara.Jobs.FirstOrDefault(j => j.JobId == c.Int("job_m_id", chara.CurrentJob));
                if (job == null || c.State.Masters.Jobs[job.JobId].Rarity < 4) { throw new ApiException(ErrorCode.ILLEGAL_SKILL_TARGET); }
                job.ArousalUnlocked = true;
                return Wire.Dict("character", Wire.Character(c.State, c.Account, chara));
            });

            On("/party/set", c => {
                var a = c.Account;
                var req = c.Has("party_json") ? Json.ParseObject(c.Str("party_json")) : c.Params;
                var call = new Call(c.State, Json.Write(req), new System.Collections.Specialized.NameValueCollection(), "");
                long id = call.Long("id");
                var party = a.Parties.FirstOrDefault(p => p.Id == id) ?? a.Parties.FirstOrDefault(p => p.PageId == call.Int("page_id"));
                if (party == null) { throw new ApiException(ErrorCode.PARTY_NOT_FOUND); }
                var members = new List<PartyMember>();
                foreach (var m in call.List("party_characters").OfType<Dictionary<string, object>>()) {
                    long stack = Convert.ToInt64(m["stack_id"]);
                    if (stack == 0) { continue; }
                    var chara = a.Character(stack);
                    int job = m.ContainsKey("job_m_id") ? Masters.Int(m["job_m_id"]) : chara.CurrentJob;
                    if (chara.Jobs.All(j => j.JobId != job)) { throw new ApiException(ErrorCode.PARTY_ARGS_ILLEGAL); }
                    chara.CurrentJob = job;
                    long acc = m.ContainsKey("accessory_id") && m["accessory_id"] != null ? Convert.ToInt64(m["accessory_id"]) : 0;
                    if (acc != 0 && a.Accessories.All(x => x.Id != acc)) { throw new ApiException(ErrorCode.ACCESSORY_NOT_FOUND); }
                    members.Add(new PartyMember { StackId = stack, JobId = job, AccessoryId = acc });
                }
                // What the party wears is what its characters wear: an accessory on one character at a time.
                foreach (var m in members) {
                    foreach (var other in a.Characters.Where(x => x.AccessoryId == m.AccessoryId && m.AccessoryId != 0)) { other.AccessoryId = 0; }
                    a.Character(m.StackId).AccessoryId = m.AccessoryId;
                }
                if (members.Count == 0 || members.Select(m => m.StackId).Distinct().Count() != members.Count) { throw new ApiException(ErrorCode.PARTY_ARGS_ILLEGAL); }
                party.Members = members;
                return Wire.Dict("parties", Wire.Parties(a));
            });
            On("/party/set_current", c => {
                var party = c.Account.Parties.FirstOrDefault(p => p.Id == c.Long("party_id", c.Long("id")));
                if (party == null) { throw new ApiException(ErrorCode.PARTY_NOT_FOUND); }
                c.Account.CurrentPartyId = party.Id;
                return Ok();
            });
            On("/party/update_character", c => {
                var a = c.Account;
                var chara = a.Character(c.Long("character_id"));
                long acc = c.Long("accessory_id");
                if (acc != 0 && a.Accessories.All(x => x.Id != acc)) { throw new ApiException(ErrorCode.ACCESSORY_NOT_FOUND); }
                // An accessory fits every job kind (4) or its own.
                int kind = acc == 0 ? 4 : Masters.Int(c.State.Masters.Accessories[a.Accessories.First(x => x.Id == acc).AccessoryId]["job_kind"]);
                if (kind != 4 && kind != c.State.Masters.Jobs[c.Int("job_m_id", chara.CurrentJob)].Kind) { throw new ApiException(ErrorCode.ACCESSORY_TYPE_MISMATCH); }
                // An accessory is worn by one character at a time.
                foreach (var other in a.Characters.Where(x => x.AccessoryId == acc && acc != 0)) { other.AccessoryId = 0; }
                chara.AccessoryId = acc;
                if (c.Has("job_m_id")) { SwitchJob(chara, c.Int("job_m_id")); }
                foreach (var p in a.Parties) {
                    foreach (var m in p.Members) {
                        if (m.AccessoryId == acc && acc != 0) { m.AccessoryId = 0; }
                        if (m.StackId == chara.StackId) { m.AccessoryId = acc; m.JobId = chara.CurrentJob; }
                    }
                }
                return Wire.Dict("parties", Wire.Parties(a));
            });

            On("/item/list", c => Wire.Dict("items", Wire.Items(c.Account)));
            On("/item/sell", c => {
                var a = c.Account;
                var targets = c.List("target_items").OfType<Dictionary<string, object>>().ToList();
                if (targets.Count == 0) { throw new ApiException(ErrorCode.TOO_FEW_SELL_ITEM_AMOUNT); }
                foreach (var t in targets) {
                    int item = Masters.Int(t["item_m_id"]), amount = Masters.Int(t["amount"]);
                    int price = Masters.Int(c.State.Masters.Items[item]["sell_price"]);
                    if (price <= 0) { throw new ApiException(ErrorCode.CAN_NOT_SELL_ITEM); }
                    int have;
                    a.Items.TryGetValue(item, out have);
                    if (amount > have) { throw new ApiException(ErrorCode.TOO_LARGE_SELL_ITEM_AMOUNT); }
                    c.State.UseItem(a, item, amount);
                    a.Coin += price * amount;
                }
                return Wire.Dict("current_coin", a.Coin);
            });

            On("/accessory/list", c => Wire.Dict("accessories", c.Account.Accessories.Select(x => (object)Wire.Accessory(x)).ToList()));
            On("/accessory/sell", c => {
                var a = c.Account;
                var ids = c.Longs("accessory_ids");
                if (ids.Count == 0) { throw new ApiException(ErrorCode.EMPTY_ACCESSORY_IDS); }
                foreach (var id in ids) {
                    var acc = a.Accessories.FirstOrDefault(x => x.Id == id);
                    if (acc == null) { throw new ApiException(ErrorCode.ACCESSORY_NOT_FOUND); }
                    if (a.Characters.Any(x => x.AccessoryId == id)) { throw new ApiException(ErrorCode.CURRENTLY_EQUIP_ACCESSORY); }
                }
                foreach (var id in ids) {
                    var acc = a.Accessories.First(x => x.Id == id);
                    // The sale price grows with the filled slots (EQUIP_SELL_RATE_<slots>, percent).
                    int rate = Masters.Int(c.State.Masters.Db.Query("SELECT constant_value FROM constant_m WHERE constant_key = 'EQUIP_SELL_RATE_" + acc.Effects.Count + "'")[0]["constant_value"]);
                    a.Coin += Masters.Int(c.State.Masters.Accessories[acc.AccessoryId]["sell_coin"]) * rate / 100;
                    a.Accessories.Remove(acc);
                }
                return Wire.Dict("current_coin", a.Coin);
            });
            On("/accessory/composition", c => {
                var a = c.Account;
                var baseAcc = a.Accessories.FirstOrDefault(x => x.Id == c.Long("base_accessory_id"));
                var material = a.Accessories.FirstOrDefault(x => x.Id == c.Long("consume_accessory_id"));
                if (baseAcc == null || material == null || baseAcc == material) { throw new ApiException(ErrorCode.ACCESSORY_NOT_FOUND); }
                if (a.Characters.Any(x => x.AccessoryId == material.Id)) { throw new ApiException(ErrorCode.CURRENTLY_EQUIP_ACCESSORY); }
                // The base rarity's price, times the material rarity's rate and the rate of the material's free slots (percents).
                Func<Accessory, string, int> price = (x, column) => Masters.Int(c.State.Masters.Db.Query("SELECT " + column + " FROM accessory_composition_price_m WHERE rarity = "
                    + Masters.Int(c.State.Masters.Accessories[x.AccessoryId]["rarity"]))[0][column]);
                int spaceRate = Masters.Int(c.State.Masters.Db.Query("SELECT constant_value FROM constant_m WHERE constant_key = 'EQUIP_SLOT_SPACE_RATE_" + (3 - material.Effects.Count) + "'")[0]["constant_value"]);
                c.State.Pay(a, 5, 0, (int)Math.Round(price(baseAcc, "price") * (price(material, "consume_material_rate") / 100f) * (spaceRate / 100f)));
                // The material's first effect goes to the base's next slot, or, on a full base, over the chosen slot (pos).
                int slot = baseAcc.Effects.Count < 3 ? baseAcc.Effects.Count + 1 : c.Int("slot");
                var effect = (int[])material.Effects[0].Clone();
                effect[0] = slot;
                baseAcc.Effects.RemoveAll(e => e[0] == slot);
                baseAcc.Effects.Add(effect);
                baseAcc.Effects.Sort((x, y) => x[0].CompareTo(y[0]));
                a.Accessories.Remove(material);
                return Wire.Dict("new_person_accessory", Wire.Accessory(baseAcc), "current_coin", a.Coin);
            });

            On("/gacha/index", c => Wire.Dict("gacha", c.State.Masters.Gachas.Select(g => (object)Wire.Dict("master", c.State.Masters.GachaMaster(g),
                "play_count", c.Account.GachaHistory.Count(h => Masters.Int(h["gacha_m_id"]) == g.Id), "reach_limit", false)).ToList()));
            On("/gacha/play_character", c => {
                var g = Gacha(c, c.Int("gacha_id"));
                bool bulk = c.Bool("is_bulk");
                c.State.Pay(c.Account, g.CostType, g.CostId, bulk ? g.BulkPrice : g.Price);
                return PlayCharacters(c, g, bulk ? g.BulkCount : 1);
            });
            On("/gacha/play_ticket_character", c => {
                int ticket = c.Int("item_m_id");
                var g = c.State.Masters.Gachas.FirstOrDefault(x => x.Type == 4 && x.CostId == ticket);
                if (g == null) { throw new ApiException(ErrorCode.INVALID_GACHA_TICKET); }
                c.State.Pay(c.Account, g.CostType, g.CostId, g.Price);
                var d = PlayCharacters(c, g, 1);
                d["items"] = Wire.Items(c.Account);
                return d;
            });
            On("/gacha/tutorial_gacha", c => {
                var a = c.Account;
                if (a.TutorialCharacterId != 0) { throw new ApiException(ErrorCode.ALREADY_PLAY_TUTORIAL_GACHA); }
                var ids = c.State.Masters.Db.Query("SELECT character_m_id, rarity3_job_m_id FROM tutorial_character_m");
                var pick = ids[c.State.Rng.Next(ids.Count)];
                var chara = c.State.AddCharacter(a, Masters.Int(pick["character_m_id"]), Masters.Int(pick["rarity3_job_m_id"]));
                a.TutorialCharacterId = chara.CharacterId;
                var w = Wire.Character(c.State, a, chara);
                return Wire.Dict("my_character", w, "get_character", w);
            });
            On("/gacha/play_accessory", c => {
                var a = c.Account;
                var g = Gacha(c, c.Int("gacha_id", 2));
                bool bulk = c.Bool("is_bulk");
                c.State.Pay(a, g.CostType, g.CostId, bulk ? g.BulkPrice : g.Price);
                var got = new List<Accessory>();
                var had = new HashSet<int>(a.Accessories.Select(x => x.AccessoryId));
                for (int i = 0; i < (bulk ? g.BulkCount : 1); i++) {
                    got.Add(c.State.AddAccessory(a, g.AccessoryIds[c.State.Rng.Next(g.AccessoryIds.Length)]));
                }
                History(c, g, got.Select(x => c.State.Masters.GachaContent(g, 8, x.AccessoryId)));
                // The drawn accessories, and those of a kind not held before (the first of each).
                return Wire.Dict("accessories", got.Select(x => (object)Wire.Accessory(x)).ToList(), "new_accessory_ids", got.Where(x => had.Add(x.AccessoryId)).Select(x => (object)x.Id).ToList());
            });
            On("/gacha/history", c => Wire.Dict("gacha_histories", c.Account.GachaHistory.Cast<object>().ToList()));
            On("/gacha/contents", c => Ok());
        }

        private static void SwitchJob(Chara chara, int job)
        {
            if (chara.Jobs.All(j => j.JobId != job)) { throw new ApiException(ErrorCode.INVALID_JOB_TARGET); }
            chara.CurrentJob = job;
        }

        private static GachaDef Gacha(Call c, int id)
        {
            var g = c.State.Masters.Gachas.FirstOrDefault(x => x.Id == id);
            if (g == null) { throw new ApiException(ErrorCode.BAD_REQUEST); }
            return g;
        }

        private static Dictionary<string, object> PlayCharacters(Call c, GachaDef g, int count)
        {
            var a = c.Account;
            var got = new List<object>();
            var mine = new List<Chara>();
            var contents = new List<Dictionary<string, object>>();
            for (int i = 0; i < count; i++) {
                int id = g.CharacterIds[c.State.Rng.Next(g.CharacterIds.Length)];
                var jobs = c.State.Masters.CharacterJobs[id];
                // A draw gives the character's first job (the gacha shows its featured characters in their top job).
                int job = jobs[0];
                var chara = c.State.AddCharacter(a, id, job);
                if (!mine.Contains(chara)) { mine.Add(chara); }
                // Each drawn copy is the character in the drawn job as it stands after this draw (its luck risen on a job held).
                var drawn = new Chara { StackId = chara.StackId, CharacterId = id, CurrentJob = job, InitialJob = job };
                drawn.Jobs.Add(chara.Jobs.First(j => j.JobId == job));
                got.Add(Wire.Character(c.State, a, drawn));
                contents.Add(c.State.Masters.GachaContent(g, 1, id));
            }
            History(c, g, contents);
            return Wire.Dict("my_characters", Chars(c, mine), "get_characters", got);
        }

        private static void History(Call c, GachaDef g, IEnumerable<Dictionary<string, object>> contents)
        {
            c.Account.GachaHistory.Insert(0, Wire.Dict("gacha_m_id", g.Id, "gacha_title", g.Title, "contents", contents.Cast<object>().ToList(), "created_at", c.State.Now));
        }
    }
}
