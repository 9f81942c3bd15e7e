// Stand-in for the game's server: quests. Stages come from the client database's
// quest_stage_const_m, each named by its area, its number there and its difficulty; a stage is open
// when the one before it in its area is cleared, an area's first when the area before is cleared
// (normal) or the area is cleared in the easier difficulty (hard). A start takes stamina (a special
// stage takes its ticket) and opens a session; the end gives person and character exp, coin and
// drops, marks the stage and its missions cleared and pays the missions achieved.
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;

namespace GameServer
{
    public static partial class Api
    {
        private const int StaminaPerStage = 5;

        private static StageResult Result(Account a, StageDef s) { return a.Results.FirstOrDefault(r => r.AreaId == s.AreaId && r.StageId == s.Id && r.Difficulty == s.Difficulty); }

        internal static bool Cleared(Account a, StageDef s) { return Result(a, s) != null; }

        private static bool Unlocked(GameState st, Account a, StageDef s)
        {
            if (s.Difficulty == 0) { return true; }
            var area = st.Masters.Stages.Where(x => x.AreaId == s.AreaId && x.Difficulty == s.Difficulty).ToList();
            int i = area.IndexOf(s);
            if (i > 0) { return Cleared(a, area[i - 1]); }
            var before = s.Difficulty == 1 ? st.Masters.Stages.TakeWhile(x => x != s).LastOrDefault(x => x.Difficulty == 1)
                : st.Masters.Stages.LastOrDefault(x => x.AreaId == s.AreaId && x.Difficulty == s.Difficulty - 1);
            return before == null || Cleared(a, before);
        }

        private static StageDef Stage(Call c) { return c.State.Masters.Stage(c.Int("area_id", 1), c.Int("stage_id"), c.Difficulty()); }

        private static Dictionary<string, object> StageMaster(StageDef s)
        {
            return Wire.Dict("id", s.Id, "area_id", s.AreaId, "difficulty", s.Difficulty, "mission_id_list", new List<object> { 1, 2, 3 },
                "person_exp", s.PersonExp, "mission_comp_incentive", Masters.Incentive(s.Id, "QUEST_MISSION_COMPLETE", 3, 0, 1), "boss_name_animation", true);
        }

        private static List<object> MissionStatus(Account a, StageDef s)
        {
            var r = Result(a, s);
            return Enumerable.Range(1, 3).Select(m => (object)Wire.Dict("quest_mission_m_id", m, "cleared", r != null && r.Missions[m - 1])).ToList();
        }

        private static int Highscore(Account a, StageDef s) { var r = Result(a, s); return r == null ? 0 : r.Highscore; }

        /// <summary>Each area and difficulty open to the account: its stages, in order.</summary>
        internal static IEnumerable<List<StageDef>> OpenAreas(GameState st, Account a)
        {
            return st.Masters.Stages.Where(s => s.Difficulty > 0).GroupBy(s => new { s.AreaId, s.Difficulty }).Select(g => g.ToList()).Where(g => Unlocked(st, a, g[0]));
        }

        private static List<object> AreaProgress(GameState st, Account a)
        {
            return OpenAreas(st, a)
                .Select(g => (object)Wire.Dict("stage_id", g.Where(s => Unlocked(st, a, s)).Max(s => s.Id), "area_id", g[0].AreaId, "difficulty", g[0].Difficulty,
                    "total_mission_count", 3 * g.Count, "cleared_mission_count", g.Select(s => Result(a, s)).Where(r => r != null).Sum(r => r.Missions.Count(m => m))))
                .ToList();
        }

        private static Dictionary<string, object> StartInfo(GameState st, StageDef s, Account a, List<object> boost)
        {
            var groups = st.Masters.EnemyGroups(s);
            var drops = new List<object>();
            foreach (Dictionary<string, object> g in groups) {
                foreach (Dictionary<string, object> e in (List<object>)g["enemy_list"]) {
                    drops.Add(Wire.Dict("enemy_m_id", e["id"], "coin", s.Coin / 3, "item_m_id", Convert.ToInt64(e["id"]) == 3 ? s.DropItemId : 0));
                }
            }
            return Wire.Dict("area_id", s.AreaId, "stage_id", s.Id, "difficulty", s.Difficulty, "enemy_group_list", groups, "enemy_drop", drops,
                "stage_drop", s.DropItemId.ToString(), "mission_id_list", new List<object> { 1, 2, 3 }, "last_mission_statuses", MissionStatus(a, s),
                "person_exp", s.PersonExp, "mission_comp_incentive", Masters.Incentive(s.Id, "QUEST_MISSION_COMPLETE", 3, 0, 1),
                "boss_name_animation", true, "boost", boost);
        }

        private static Account Partner(Call c, int personId)
        {
            return c.State.Person(personId) ?? c.State.Accounts.First(x => x != c.Account);
        }

        private static void RegisterQuests()
        {
            On("/quest/status", c => Wire.Dict("difficulty_progresses", AreaProgress(c.State, c.Account)));
            On("/quest/area", c => {
                var a = c.Account;
                int area = c.Int("area_id", 1), difficulty = c.Difficulty();
                var stages = c.State.Masters.Stages.Where(s => s.AreaId == area && s.Difficulty == difficulty).ToList();
                if (stages.Count == 0 || !Unlocked(c.State, a, stages[0])) { throw new ApiException(ErrorCode.QUEST_AREA_IS_LOCKED); }
                return Wire.Dict("cleared_results", stages.Where(s => Cleared(a, s)).Select(s => (object)Wire.Dict("stage_id", s.Id, "mission_status_list", MissionStatus(a, s))).ToList(),
                    "unlocked_stages", stages.Where(s => Unlocked(c.State, a, s)).Select(s => (object)StageMaster(s)).ToList(),
                    "difficulty_progresses", AreaProgress(c.State, a), "present_count", a.Presents.Count,
                    "informations", new List<object> { Wire.Dict("target", "gacha", "image", "home_info_gacha") });
            });
            On("/quest/special_area", c => {
                var a = c.Account;
                var stages = c.State.Masters.Stages.Where(s => s.Difficulty == 0).Select(s => (object)Wire.Dict(
                    "master", Wire.Dict("id", s.Id, "mission_id_list", new List<object> { 1, 2, 3 }, "special_area_id", 101, "person_exp", s.PersonExp,
                        "mission_comp_incentive", Masters.Incentive(s.Id, "QUEST_MISSION_COMPLETE", 3, 0, 1), "ticket_use_amount", 1),
                    "challenge_state", Cleared(a, s) ? 3 : (a.Progress != null && Masters.Int(a.Progress["stage_id"]) == s.Id ? 2 : 1),
                    "mission_status_list", MissionStatus(a, s))).ToList();
                return Wire.Dict("event_all", new List<object> { Wire.Dict("master", c.State.Masters.SpecialArea(), "play_count", a.SpecialPlayCount,
                    "span_end_at", (int)(c.State.Now / 86400 * 86400 + 86400), "stages", stages, "playable", a.SpecialPlayCount < 3, "active_campaign", null) });
            });
            On("/quest/partner_search", c => {
                var a = c.Account;
                var others = c.State.Accounts.Where(x => x != a).ToList();
                return Wire.Dict("dummy_persons", new List<object>(),
                    "friends", others.Where(x => a.Friends.Contains(x.PersonId)).Select(x => (object)Wire.SimplePerson(c.State, x)).ToList(),
                    "partners", others.Where(x => !a.Friends.Contains(x.PersonId)).Take(5).Select(x => (object)Wire.SimplePerson(c.State, x)).ToList());
            });
            On("/quest/stage_start", c => {
                var a = c.Account;
                var s = Stage(c);
                if (s == null) { throw new ApiException(ErrorCode.QUEST_NOT_FOUND); }
                if (!Unlocked(c.State, a, s)) { throw new ApiException(ErrorCode.QUEST_STAGE_IS_LOCKED); }
                if (a.Accessories.Count >= 100) { throw new ApiException(ErrorCode.ACCESSORY_IS_FULL); }
                if (s.Difficulty == 0) {
                    if (a.SpecialPlayCount >= 3) { throw new ApiException(ErrorCode.SPECIAL_EVENT_NOT_OPENED); }
                    int have;
                    a.Items.TryGetValue(21, out have);
                    if (have < 1) { throw new ApiException(ErrorCode.REQUIRE_TICKET); }
                    c.State.UseItem(a, 21, 1);
                    a.SpecialPlayCount++;
                }
                else {
                    int stamina = c.State.StaminaNow(a);
                    if (stamina < StaminaPerStage) { throw new ApiException(ErrorCode.STAMINA_NOT_ENOUGH); }
                    c.State.SetStamina(a, stamina - StaminaPerStage);
                }
                // Boosts cost one stone per level.
                var boost = new List<object>();
                var level = Json.ParseObject(c.Str("boost_info"));
                int type = 1;
                foreach (var key in new[] { "optime_boost", "skill_boost", "hp_boost", "chain_boost" }) {
                    int lv = level.ContainsKey(key) ? Masters.Int(level[key]) : 0;
                    if (lv > 0) {
                        c.State.Pay(a, 3, 0, lv);
                        boost.Add(Wire.Dict("boost_type", type, "boost_value", 10 * lv));
                    }
                    type++;
                }
                var partner = Partner(c, c.Int("partner_person_id"));
                a.SessionId = c.State.NextId();
                a.Progress = Wire.Dict("id", (int)a.SessionId, "stage_id", s.Id, "area_id", s.AreaId, "difficulty", s.Difficulty,
                    "party_id", (int)c.Long("party_id", a.CurrentPartyId), "battle_id", 0, "partner_person_id", partner.PersonId, "continue_count", 0,
                    "partner_character", Wire.Character(c.State, partner, Wire.Leader(partner)), "result", "");
                a.Progress["_boost"] = boost;
                return Wire.Dict("start_info", StartInfo(c.State, s, a, boost), "session_id", a.SessionId);
            });
            On("/quest/stage_progress", c => {
                var a = c.Account;
                if (a.Progress == null) { throw new ApiException(ErrorCode.QUEST_NOT_STARTED); }
                if (c.Bool("is_continued")) {
                    c.State.Pay(a, 3, 0, Masters.Int(c.State.Masters.Db.Query("SELECT constant_value FROM constant_m WHERE constant_key = 'ContinueStoneCount'")[0]["constant_value"]));
                    a.Progress["continue_count"] = Masters.Int(a.Progress["continue_count"]) + 1;
                }
                a.Progress["battle_id"] = c.Int("battle_id", Masters.Int(a.Progress["battle_id"]));
                a.Progress["result"] = c.Str("result");
                return Wire.Dict("progress", Progress(a));
            });
            On("/quest/resume", c => {
                var a = c.Account;
                if (a.Progress == null) { throw new ApiException(ErrorCode.ILLEGAL_RESUME_DATA); }
                var s = c.State.Masters.Stage(Masters.Int(a.Progress["area_id"]), Masters.Int(a.Progress["stage_id"]), Masters.Int(a.Progress["difficulty"]));
                var partner = Partner(c, Masters.Int(a.Progress["partner_person_id"]));
                return Wire.Dict("start_info", StartInfo(c.State, s, a, (List<object>)a.Progress["_boost"]), "partner_character", a.Progress["partner_character"],
                    "continue_count", a.Progress["continue_count"], "battle_id", a.Progress["battle_id"], "party_id", a.Progress["party_id"],
                    "session_id", a.SessionId, "result", a.Progress["result"], "is_friend", a.Friends.Contains(partner.PersonId));
            });
            On("/quest/stage_failed", c => {
                var a = c.Account;
                a.Progress = null;
                return Wire.Dict("person", Wire.Person(c.State, a));
            });
            On("/quest/stage_end", c => StageEnd(c));
            On("/quest/scenario_stage", c => {
                // A stage that is only a scenario: seeing it clears it.
                var a = c.Account;
                var s = Stage(c);
                if (s == null) { throw new ApiException(ErrorCode.QUEST_NOT_FOUND); }
                foreach (var id in c.Longs("scenario_ids")) { if (!a.SeenScenarios.Contains((int)id)) { a.SeenScenarios.Add((int)id); } }
                bool first = !Cleared(a, s);
                if (first) { a.Results.Add(new StageResult { AreaId = s.AreaId, StageId = s.Id, Difficulty = s.Difficulty }); c.State.Give(a, 3, 0, 1); }
                return Wire.Dict("stage_first_clear_incentive", first ? Masters.Incentive(s.Id, "QUEST_STAGE_FIRST_CLEAR", 3, 0, 1) : null, "area_first_clear_incentive", null);
            });
            On("/quest/scenario_seen", c => {
                foreach (var id in c.Longs("scenario_ids")) { if (!c.Account.SeenScenarios.Contains((int)id)) { c.Account.SeenScenarios.Add((int)id); } }
                return Ok();
            });
            On("/quest/stage_ranking", c => {
                var s = Stage(c);
                var me = c.Account;
                Func<Account, int> score = x => s == null ? 0 : Highscore(x, s);
                return Wire.Dict("my_highscore", score(me), "friend_result", c.State.Accounts.Where(x => me.Friends.Contains(x.PersonId))
                    .Select(x => (object)Wire.Dict("friend_person", Wire.SimplePerson(c.State, x), "highscore", score(x))).ToList());
            });
            On("/quest/world_ranking", c => {
                var ranked = c.State.Accounts.OrderByDescending(x => x.Results.Sum(r => r.Highscore)).ThenBy(x => x.PersonId).ToList();
                var rows = ranked.Select((x, i) => (object)Wire.Dict("person", Wire.SimplePerson(c.State, x), "highscore", x.Results.Sum(r => r.Highscore), "rank", i + 1)).ToList();
                return Wire.Dict("top_result", rows.Take(10).ToList(), "nearly_result", rows.Skip(Math.Max(0, ranked.IndexOf(c.Account) - 2)).Take(5).ToList());
            });
            On("/quest/stage_validator", c => {
                var other = c.State.Person(c.Int("person_id")) ?? c.Account;
                var s = Stage(c);
                if (s == null) { throw new ApiException(ErrorCode.QUEST_NOT_FOUND); }
                if (!Unlocked(c.State, other, s)) { throw new ApiException(ErrorCode.QUEST_STAGE_IS_LOCKED); }
                return Ok();
            });
            On("/tutorial/quest", c => {
                // The tutorial's party of four (the quest's places): character 1 and the tutorial characters in their
                // first job.
                var st = c.State;
                var guest = new Account { Name = "" };
                var chars = st.Masters.Db.Query("SELECT 1 AS character_m_id, " + st.Masters.CharacterJobs[1][0] + " AS rarity3_job_m_id UNION ALL SELECT character_m_id, rarity3_job_m_id FROM tutorial_character_m").Select(r => {
                    var ch = new Chara { StackId = 0, CharacterId = Masters.Int(r["character_m_id"]), CurrentJob = Masters.Int(r["rarity3_job_m_id"]), InitialJob = Masters.Int(r["rarity3_job_m_id"]) };
                    ch.Jobs.Add(new JobState { JobId = ch.CurrentJob });
                    return (object)Wire.Character(st, guest, ch);
                }).ToList();
                // Its three waves (the first tutorial's script): the first stage's two, its first wave's second enemy alone between.
                var groups = st.Masters.EnemyGroups(st.Masters.Stages.First());
                groups.Insert(1, Wire.Dict("enemy_list", ((List<object>)((Dictionary<string, object>)groups[0])["enemy_list"]).Skip(1).ToList()));
                return Wire.Dict("characters", chars, "enemy_groups", groups);
            });
        }

        private static Dictionary<string, object> Progress(Account a)
        {
            return a.Progress.Where(kv => !kv.Key.StartsWith("_")).ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        private static Dictionary<string, object> StageEnd(Call c)
        {
            var st = c.State;
            var a = c.Account;
            if (a.Progress == null || c.Long("session_id", a.SessionId) != a.SessionId) { throw new ApiException(ErrorCode.QUEST_NOT_STARTED); }
            var s = st.Masters.Stage(Masters.Int(a.Progress["area_id"]), Masters.Int(a.Progress["stage_id"]), Masters.Int(a.Progress["difficulty"]));
            var detail = Json.ParseObject(c.Str("result"));
            Func<string, int> d = k => detail.ContainsKey(k) ? Masters.Int(detail[k]) : 0;
            bool cleared = !c.Has("cleared") || c.Bool("cleared");
            var partner = Partner(c, Masters.Int(a.Progress["partner_person_id"]));
            var progress = Progress(a);
            a.Progress = null;
            if (!cleared) { return Wire.Dict("history", History(st, a, s, progress, partner, false, 0, 0, 0), "person", Wire.Person(st, a)); }

            var result = Result(a, s);
            bool first = result == null;
            if (first) { result = new StageResult { AreaId = s.AreaId, StageId = s.Id, Difficulty = s.Difficulty }; a.Results.Add(result); }
            bool areaFirst = first && st.Masters.Stages.Where(x => x.AreaId == s.AreaId && x.Difficulty == s.Difficulty).All(x => Cleared(a, x));
            // The stage's missions (quest_mission_m) by their type (QuestMissionCode) against the result; a newly
            // achieved one pays its content.
            var achieved = new List<object>();
            int continues = Masters.Int(progress["continue_count"]);
            foreach (var m in st.Masters.Db.Query("SELECT * FROM quest_mission_m WHERE id IN (1, 2, 3) ORDER BY id")) {
                int id = Masters.Int(m["id"]), count = Masters.Int(m["count"]);
                bool met;
                switch (Masters.Int(m["type"])) {
                case 1: met = d("total_score") >= count; break;
                case 2: met = d("total_turn") > 0 && d("total_turn") <= count; break;
                case 7: met = continues == 0; break;
                case 8: met = d("max_panels") >= count; break;
                case 9: met = d("max_chains") >= count; break;
                default: met = true; break;
                }
                if (met && !result.Missions[id - 1]) {
                    result.Missions[id - 1] = true;
                    achieved.Add(id);
                    st.Give(a, Masters.Int(m["content_type"]), Masters.Int(m["content_id"]), Masters.Int(m["content_amount"]));
                }
            }
            bool missionComplete = achieved.Count > 0 && result.Missions.All(m => m);
            int lastHigh = result.Highscore;
            result.Highscore = Math.Max(result.Highscore, d("total_score"));
            a.MaxChains = Math.Max(a.MaxChains, d("max_chains"));
            a.MaxPanels = Math.Max(a.MaxPanels, d("max_panels"));
            a.MaxPercent = Math.Max(a.MaxPercent, d("max_percent"));

            // Rewards: person exp, coin, the boss's item, exp for each character of the party.
            int coin = s.Coin;
            a.Coin += coin;
            st.AddItem(a, s.DropItemId, 1);
            st.AddPersonExp(a, s.PersonExp);
            int charaExp = 10 * s.PersonExp;
            int levelUps = 0;
            var mastered = new List<object>();
            var party = a.Parties.FirstOrDefault(p => p.Id == Masters.Int(progress["party_id"])) ?? a.Parties.First(p => p.Id == a.CurrentPartyId);
            foreach (var m in party.Members) {
                var chara = a.Characters.FirstOrDefault(x => x.StackId == m.StackId);
                if (chara == null) { continue; }
                int before = chara.Jobs.First(j => j.JobId == chara.CurrentJob).Level;
                if (st.AddJobExp(a, chara, charaExp) != null) {
                    mastered.Add(Wire.Dict("character_stack_id", (int)chara.StackId, "job_m_id", chara.CurrentJob, "master_bonus", st.Masters.JobMaster(chara.CurrentJob)["master_bonus"]));
                }
                levelUps += chara.Jobs.First(j => j.JobId == chara.CurrentJob).Level - before;
            }
            if (first) { st.Give(a, 3, 0, 1); }
            if (areaFirst) { st.Give(a, 3, 0, 5); }
            if (missionComplete) { st.Give(a, 3, 0, 1); }
            var next = st.Masters.Stages.Where(x => x.Difficulty == s.Difficulty).SkipWhile(x => x != s).Skip(1).FirstOrDefault();
            return Wire.Dict("history", History(st, a, s, progress, partner, true, coin, charaExp, levelUps), "master_bonuses", mastered,
                "mission_comp_incentive", missionComplete ? Masters.Incentive(s.Id, "QUEST_MISSION_COMPLETE", 3, 0, 1) : null,
                "area_first_clear_incentive", areaFirst ? Masters.Incentive(s.AreaId, "QUEST_AREA_FIRST_CLEAR", 3, 0, 5) : null,
                "stage_first_clear_incentive", first ? Masters.Incentive(s.Id, "QUEST_STAGE_FIRST_CLEAR", 3, 0, 1) : null,
                "achieved_mission_ids", achieved, "first_encounters", new List<object>(), "encounter_achieved_count", 0,
                // The next stage of the area, or at the area's first full clear the next area when that opens.
                "person", Wire.Person(st, a), "stage_unlocked", first && next != null && next.AreaId == s.AreaId,
                "next_area", areaFirst && next != null && Unlocked(st, a, next) ? (object)next.AreaId : null,
                // The difficulty the area's first full clear opens in that area (hard after normal).
                "next_difficulty", areaFirst && st.Masters.Stages.Any(x => x.AreaId == s.AreaId && x.Difficulty == s.Difficulty + 1) ? (object)(s.Difficulty + 1) : null,
                "last_highscore", lastHigh, "my_highscore", result.Highscore,
                "friend_result", st.Accounts.Where(x => a.Friends.Contains(x.PersonId)).Select(x => (object)Wire.Dict("friend_person", Wire.SimplePerson(st, x),
                    "highscore", Highscore(x, s))).ToList(),
                "friend_person_ids", a.Friends.Cast<object>().ToList());
        }

        private static Dictionary<string, object> History(GameState st, Account a, StageDef s, Dictionary<string, object> progress, Account partner, bool cleared, int coin, int exp, int levelUps)
        {
            return Wire.Dict("id", progress["id"], "person_id", a.PersonId, "area_id", s.AreaId, "stage_id", s.Id, "difficulty", s.Difficulty,
                "party_id", progress["party_id"], "mission_status", "", "result", progress["result"], "enemy_drop", new List<object>(),
                "character_exp", exp, "level_up_count", levelUps, "stage_drop", cleared ? s.DropItemId.ToString() : null, "cleared", cleared,
                "score", null, "total_coin", coin, "friend_person", Wire.SimplePerson(st, partner), "random_drop", null,
                "partner_character", progress["partner_character"]);
        }
    }
}
