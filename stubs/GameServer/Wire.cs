// Stand-in for the game's server: the wire forms, the JSON objects that the client's Peldaria.*
// classes read in their IDictionary constructors (PrivatePerson, PersonCharacter, Job, PersonItem,
// PersonAccessory, PersonBattleParty, SimplePerson, IncentiveContent, ...), built from the state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class Wire
    {
        public static Dictionary<string, object> Dict(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i + 1 < kv.Length; i += 2) { d[(string)kv[i]] = kv[i + 1]; }
            return d;
        }

        public static List<object> List<T>(IEnumerable<T> xs, Func<T, object> f) { return xs.Select(f).ToList(); }

        public static Dictionary<string, object> Content(int type, int id, int amount)
        {
            return Dict("content_id", id, "content_type", type, "content_amount", amount);
        }

        public static Dictionary<string, object> Person(GameState s, Account a)
        {
            return Dict("id", a.PersonId, "name", a.Name, "level", s.Masters.PersonLevel(a.Exp), "last_login_at", a.LastLoginAt,
                "facebook_sns_id", "", "is_adult", a.IsAdult, "exp", a.Exp, "friend_limit", 30,
                "stone", a.Stone + a.PurchasedStone, "coin", a.Coin, "medal", a.Medal, "mission_point", a.MissionPoint,
                "language", a.Language, "stamina", Dict("current_stamina", s.StaminaNow(a), "full_regenarated_at", Math.Max(a.StaminaFullAt, s.Now)),
                "created_at", a.CreatedAt, "comment", a.Comment, "max_percent", a.MaxPercent, "max_chains", a.MaxChains,
                "max_panels", a.MaxPanels, "review_first_encount_done", a.ReviewDone, "tutorial_character_m_id", a.TutorialCharacterId);
        }

        public static Dictionary<string, object> Job(GameState s, Chara c, JobState j)
        {
            var def = s.Masters.Jobs[j.JobId];
            int max = s.Masters.MaxLevel(def.Rarity);
            return Dict("character_m_id", c.CharacterId, "master", s.Masters.JobMaster(j.JobId), "exp", j.Exp, "level", j.Level, "luck", j.Luck,
                "is_levelmax", j.Level >= max, "next_level_exp", j.Level >= max ? 0 : s.Masters.TotalExp(j.Level + 1) - j.Exp,
                "status", 1, "created_at", j.CreatedAt,
                "arousal_skills", def.Rarity >= 4 ? new List<object> { Dict("pos", 1, "unlocked", j.ArousalUnlocked, "arousal_skill_m_id", 1) } : new List<object>());
        }

        public static Dictionary<string, object> Character(GameState s, Account a, Chara c, bool tree = false)
        {
            var acc = a.Accessories.FirstOrDefault(x => x.Id == c.AccessoryId);
            var jobs = new List<object>();
            foreach (var j in c.Jobs) { jobs.Add(Job(s, c, j)); }
            // In its job tree, the jobs the character can still reach are listed as not held (status 2).
            foreach (var id in s.Masters.CharacterJobs[c.CharacterId].Where(id => tree && c.Jobs.All(j => j.JobId != id))) {
                var job = Job(s, c, new JobState { JobId = id });
                job["status"] = 2;
                job["created_at"] = null;
                jobs.Add(job);
            }
            // An empty name keeps the master's own name; the main character carries the player's.
            return Dict("stack_id", c.StackId, "character_m_id", c.CharacterId, "current_job_m_id", c.CurrentJob, "initial_job_m_id", c.InitialJob,
                "name", c.CharacterId == s.Masters.MainCharacterId ? a.Name : "", "mastered_passive_effect", c.Mastered.ToDictionary(kv => kv.Key.ToString(), kv => (object)kv.Value),
                "accessory", acc == null ? null : Accessory(acc), "jobs", jobs, "pre_registration", false);
        }

        public static Dictionary<string, object> Accessory(Accessory x)
        {
            return Dict("id", x.Id, "accessory_m_id", x.AccessoryId, "last_added_at", x.AddedAt,
                "slot_effects", List(x.Effects, e => Dict("pos", e[0], "passive_effect_m_id", e[1], "value1", e[2], "value2", e[3])));
        }

        public static List<object> Items(Account a)
        {
            return List(a.Items.OrderBy(kv => kv.Key), kv => Dict("item_m_id", kv.Key, "amount", kv.Value, "last_added_at", a.ItemAddedAt[kv.Key]));
        }

        public static Dictionary<string, object> Party(Party p)
        {
            Func<PartyMember, object> member = m => Dict("stack_id", m.StackId, "job_m_id", m.JobId, "accessory_id", m.AccessoryId);
            return Dict("id", p.Id, "page_id", p.PageId, "leader", p.Members.Count == 0 ? null : member(p.Members[0]), "characters", List(p.Members, member));
        }

        public static List<object> Parties(Account a)
        {
            // The current party comes first.
            return List(a.Parties.OrderBy(p => p.Id == a.CurrentPartyId ? 0 : 1).ThenBy(p => p.PageId), p => Party(p));
        }

        public static Dictionary<string, object> SimplePerson(GameState s, Account a)
        {
            var leader = Leader(a);
            return Dict("id", a.PersonId, "name", a.Name, "level", s.Masters.PersonLevel(a.Exp), "last_login_at", a.LastLoginAt,
                "leader", leader == null ? null : Character(s, a, leader), "comment", a.Comment);
        }

        public static Dictionary<string, object> OtherPerson(GameState s, Account a)
        {
            var party = a.Parties.First(p => p.Id == a.CurrentPartyId);
            return Dict("id", a.PersonId, "name", a.Name, "level", s.Masters.PersonLevel(a.Exp), "last_login_at", a.LastLoginAt, "facebook_sns_id", "",
                "party", Dict("stack_id", party.Id, "person_id", a.PersonId, "characters", List(party.Members, m => Character(s, a, a.Character(m.StackId)))),
                "comment", a.Comment, "max_percent", a.MaxPercent, "max_chains", a.MaxChains, "max_panels", a.MaxPanels);
        }

        public static Chara Leader(Account a)
        {
            var party = a.Parties.FirstOrDefault(p => p.Id == a.CurrentPartyId);
            if (party == null || party.Members.Count == 0) { return a.Characters.FirstOrDefault(); }
            return a.Characters.FirstOrDefault(c => c.StackId == party.Members[0].StackId);
        }

        public static List<object> QuestStatus(GameState s, Account a)
        {
            // Each area and difficulty open to the account, with the furthest stage cleared there (0: none yet).
            return List(Api.OpenAreas(s, a), g => Dict("difficulty", g[0].Difficulty, "area_id", g[0].AreaId,
                "stage_id", g.Where(st => Api.Cleared(a, st)).Select(st => st.Id).DefaultIfEmpty(0).Max()));
        }

        public static List<object> DataLinks(Account a)
        {
            return List(a.DataLinkIds, kv => Dict("service_id", kv.Value, "service_type", kv.Key));
        }

        /// <summary>The fields of AccountLoginResponse and PersonMeResponse.</summary>
        public static Dictionary<string, object> Me(GameState s, Account a)
        {
            return Dict("parties", Parties(a), "items", Items(a), "accessories", List(a.Accessories, x => Accessory(x)),
                "person", Person(s, a), "characters", List(a.Characters, c => Character(s, a, c)),
                "opening_special_area_ids", new List<object> { 101 }, "seen_scenario_ids", a.SeenScenarios.Cast<object>().ToList(),
                "quest_status", QuestStatus(s, a), "data_links", DataLinks(a));
        }

        public static Dictionary<string, object> Present(Present p)
        {
            return Dict("id", p.Id, "content_list", new List<object> { Content(p.ContentType, p.ContentId, p.Amount) }, "title", p.Title,
                "description", p.Title, "route", p.Route, "image_url", "", "created_at", p.CreatedAt);
        }
    }
}
