// Stand-in for the game's server: friends and CP, missions and the bingo card, chat channels, data
// links (linking, transfer), and multiplayer quests (offer, start, clear, fail, continue).
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;

namespace GameServer
{
    public class MissionState { public int Id; public int Status; public int Current; public int Total; }
    public class MultiStage { public int Code; public int Master; public StageDef Stage; public List<int> Members = new List<int>(), Cleared = new List<int>(); public bool Started; public bool Ended; }

    public static partial class Api
    {
        /// <summary>The missions of mission_m by their type (MissionType): clear stages (23), make a party
        /// of that many (2), power a job up (3); complete_condition is the count to reach.</summary>
        public static List<MissionState> Missions(GameState s, Account a)
        {
            return s.Masters.Db.Query("SELECT id, type, complete_condition FROM mission_m ORDER BY id").Select(r => {
                int id = Masters.Int(r["id"]), total;
                int.TryParse(Convert.ToString(r["complete_condition"]), out total);
                int value = 0;
                switch (Masters.Int(r["type"])) {
                case 23: value = a.Results.Count; break;
                case 2: value = a.Parties.Max(p => p.Members.Count); break;
                case 3: value = a.Characters.SelectMany(ch => ch.Jobs).Count(j => j.Level > 1); break;
                }
                int done;
                a.MissionDone.TryGetValue(id, out done);
                int cur = Math.Min(value, total);
                return new MissionState { Id = id, Current = cur, Total = total, Status = done > 0 ? 4 : (cur >= total ? 3 : 2) };
            }).ToList();
        }

        private static List<object> MissionList(Call c)
        {
            return Missions(c.State, c.Account).Select(m => (object)Wire.Dict("person_id", c.Account.PersonId, "mission_m_id", m.Id, "time_limit", 0, "status", m.Status,
                "value", Wire.Dict("current", m.Current, "total", m.Total))).ToList();
        }

        private static readonly int[][] BingoLines = { new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 }, new[] { 0, 3, 6 }, new[] { 1, 4, 7 }, new[] { 2, 5, 8 }, new[] { 0, 4, 8 }, new[] { 2, 4, 6 } };

        private static Dictionary<string, object> BingoPanel(Account a, int coord)
        {
            return Wire.Dict("coord", coord, "is_opened", a.OpenedPanels.Contains(coord), "number", coord + 1, "incentive", Masters.Incentive(coord + 1, "BINGO_PANEL", 5, 0, 500));
        }

        private static Dictionary<string, object> BingoCard(Account a)
        {
            return Wire.Dict("bingo_card_m", Wire.Dict("id", 1, "lines", Enumerable.Range(0, 8).Select(i => (object)Wire.Dict("line", i, "incentive", Masters.Incentive(100 + i, "BINGO_LINE", 3, 0, 1))).ToList()),
                "incentive", Masters.Incentive(200, "BINGO_COMPLETE", 3, 0, 10),
                "lines", Enumerable.Range(0, 8).Select(i => (object)Wire.Dict("is_opened", BingoLines[i].All(a.OpenedPanels.Contains), "index", i)).ToList(),
                "panels", Enumerable.Range(0, 9).Select(i => (object)BingoPanel(a, i)).ToList());
        }

        private static Dictionary<string, object> FriendInfo(GameState s, Account me, Account other)
        {
            return Wire.Dict("person", Wire.SimplePerson(s, other), "created_at", me.CreatedAt, "is_cp_sent_daily", me.CpSentToday.Contains(other.PersonId));
        }

        private static List<object> Requests(GameState s, Func<FriendRequest, bool> which, Func<FriendRequest, int> person)
        {
            return s.FriendRequests.Where(which).Select(r => (object)Wire.Dict("friend_request_id", r.Id, "person", Wire.SimplePerson(s, s.Person(person(r))), "requested_at", r.At)).ToList();
        }

        private static Account Other(Call c, string key)
        {
            var other = c.State.Person(c.Int(key));
            if (other == null || other == c.Account) { throw new ApiException(ErrorCode.INVALID_FRIEND_ID); }
            return other;
        }

        private static void MakeFriends(Account x, Account y) { x.Friends.Add(y.PersonId); y.Friends.Add(x.PersonId); }

        private static void RegisterSocial()
        {
            On("/friend/get_friend_list", c => Wire.Dict("friend_list", c.Account.Friends.Select(id => (object)FriendInfo(c.State, c.Account, c.State.Person(id))).ToList()));
            On("/friend/get_friend_request_list_from_me", c => Wire.Dict("friend_request_list", Requests(c.State, r => r.From == c.Account.PersonId, r => r.To)));
            On("/friend/get_friend_request_list_to_me", c => Wire.Dict("friend_request_list", Requests(c.State, r => r.To == c.Account.PersonId, r => r.From)));
            On("/friend/send_friend_request", c => {
                var a = c.Account;
                var other = Other(c, "to_person_id");
                if (a.Friends.Contains(other.PersonId)) { throw new ApiException(ErrorCode.ALREADY_FRIENDS); }
                if (c.State.FriendRequests.Any(r => r.From == a.PersonId && r.To == other.PersonId)) { throw new ApiException(ErrorCode.FRIEND_REQUEST_ALREADY_SENT); }
                if (a.Friends.Count >= 30) { throw new ApiException(ErrorCode.MY_FRIEND_LIST_FULL); }
                var back = c.State.FriendRequests.FirstOrDefault(r => r.From == other.PersonId && r.To == a.PersonId);
                if (back != null) { c.State.FriendRequests.Remove(back); MakeFriends(a, other); return Ok(); }
                c.State.FriendRequests.Add(new FriendRequest { Id = c.State.NextId(), From = a.PersonId, To = other.PersonId, At = c.State.Now });
                // The resident players answer every request at once.
                if (other.SessionKey == "" && other.CommonKey == "") {
                    c.State.FriendRequests.RemoveAll(r => r.From == a.PersonId && r.To == other.PersonId);
                    MakeFriends(a, other);
                }
                return Ok();
            });
            On("/friend/accept_friend_request", c => { var r = TakeRequest(c, true); MakeFriends(c.Account, c.State.Person(r.From)); return Ok(); });
            On("/friend/reject_friend_request", c => { TakeRequest(c, true); return Ok(); });
            On("/friend/withdraw_friend_request", c => { TakeRequest(c, false); return Ok(); });
            On("/friend/remove_friend", c => {
                var other = Other(c, "target_friend_id");
                if (!c.Account.Friends.Contains(other.PersonId)) { throw new ApiException(ErrorCode.NOT_FRIENDS); }
                c.Account.Friends.Remove(other.PersonId);
                other.Friends.Remove(c.Account.PersonId);
                return Ok();
            });
            On("/friend/send_cp_to_friend", c => {
                var other = Other(c, "target_friend_id");
                if (!c.Account.Friends.Contains(other.PersonId)) { throw new ApiException(ErrorCode.NOT_FRIENDS); }
                if (c.Account.CpSentToday.Contains(other.PersonId)) { throw new ApiException(ErrorCode.ALREADY_SENT_CP_TODAY); }
                c.Account.CpSentToday.Add(other.PersonId);
                other.MissionPoint += 10;
                return Ok();
            });
            On("/friend/send_cp_all_friends", c => {
                foreach (var id in c.Account.Friends.Where(id => !c.Account.CpSentToday.Contains(id)).ToList()) {
                    c.Account.CpSentToday.Add(id);
                    c.State.Person(id).MissionPoint += 10;
                }
                return Wire.Dict("friend_list", c.Account.Friends.Select(id => (object)FriendInfo(c.State, c.Account, c.State.Person(id))).ToList());
            });

            On("/mission/list", c => Wire.Dict("mission_progress_list", MissionList(c)));
            On("/mission/get_card", c => {
                // Completed missions give their points when the card is shown; the answer lists those (the clear popup's).
                var a = c.Account;
                var cleared = Missions(c.State, a).Where(m => m.Status == 3).Select(m => m.Id).ToList();
                foreach (var id in cleared) {
                    a.MissionDone[id] = 1;
                    a.MissionPoint += Masters.Int(c.State.Masters.Db.Query("SELECT mission_point FROM mission_m WHERE id = " + id)[0]["mission_point"]);
                }
                return Wire.Dict("card", BingoCard(a), "mission_progress_list", MissionList(c).Where(m => cleared.Contains(Masters.Int(((Dictionary<string, object>)m)["mission_m_id"]))).ToList(),
                    "challenge_point", a.MissionPoint);
            });
            On("/mission/open_panel", c => {
                var a = c.Account;
                int cost = Masters.Int(c.State.Masters.Db.Query("SELECT constant_value FROM constant_m WHERE constant_key = 'COST_OPEN_BINGO_PANEL'")[0]["constant_value"]);
                if (a.MissionPoint < cost) { throw new ApiException(ErrorCode.MISSION_POINT_IS_NOT_ENOUGH); }
                var closed = Enumerable.Range(0, 9).Where(i => !a.OpenedPanels.Contains(i)).ToList();
                if (closed.Count == 0) { throw new ApiException(ErrorCode.BAD_REQUEST); }
                a.MissionPoint -= cost;
                var before = Enumerable.Range(0, 8).Where(i => BingoLines[i].All(a.OpenedPanels.Contains)).ToList();
                int coord = closed[c.State.Rng.Next(closed.Count)];
                a.OpenedPanels.Add(coord);
                c.State.Give(a, 5, 0, 500);
                var lines = Enumerable.Range(0, 8).Where(i => !before.Contains(i) && BingoLines[i].All(a.OpenedPanels.Contains)).ToList();
                foreach (var l in lines) { c.State.Give(a, 3, 0, 1); }
                bool complete = a.OpenedPanels.Count == 9;
                var card = BingoCard(a);
                if (complete) { c.State.Give(a, 3, 0, 10); a.OpenedPanels.Clear(); }
                return Wire.Dict("card", card, "result", Wire.Dict("opened_panel", BingoPanel(a, coord), "incentive", Masters.Incentive(coord + 1, "BINGO_PANEL", 5, 0, 500),
                    "opened_lines", lines.Select(i => (object)Wire.Dict("is_opened", true, "index", i)).ToList(),
                    "bingo_incentives", lines.Select(i => (object)Masters.Incentive(100 + i, "BINGO_LINE", 3, 0, 1)).ToList(), "is_complete", complete),
                    "next_card", BingoCard(a));
            });

            On("/chat/initialize", c => Wire.Dict("world_channel_id", c.Account.WorldChannelId));
            On("/chat/enter", c => Wire.Dict("world_channel_id", c.Account.WorldChannelId = c.Str("world_channel_id", c.Account.WorldChannelId)));
            On("/chat/fix_direct_chat", c => Ok());

            On("/data_link/link_status", c => Wire.Dict("data_links", Wire.DataLinks(c.Account), "is_valid_rennoto_id", c.Account.DataLinkIds.ContainsKey(3)));
            On("/data_link/link_game_center", c => Link(c, 1));
            On("/data_link/link_google_play", c => Link(c, 2));
            On("/data_link/link_rennoto_id", c => Link(c, 3));
            On("/data_link/link_facebook", c => Link(c, 4));
            On("/data_link/unlink_google_play", c => { c.Account.DataLinkIds.Remove(2); return Ok(); });
            On("/data_link/unlink_rennoto_id", c => { c.Account.DataLinkIds.Remove(3); return Ok(); });
            On("/data_link/unlink_facebook", c => { c.Account.DataLinkIds.Remove(4); return Ok(); });
            On("/data_link/cancel_transfer", c => Ok());
            On("/data_link/transfer", c => {
                // Takes over the account that another option named (its person), or the caller's own.
                var options = c.List("options").OfType<Dictionary<string, object>>().ToList();
                var chosen = options.FirstOrDefault(o => o.ContainsKey("selected") && true.Equals(o["selected"])) ?? options.FirstOrDefault();
                Account target = c.Account;
                if (chosen != null && chosen.ContainsKey("person") && chosen["person"] is Dictionary<string, object>) {
                    target = c.State.Person(Masters.Int(((Dictionary<string, object>)chosen["person"])["id"])) ?? c.Account;
                }
                if (c.RandomString == null) { throw new ApiException(ErrorCode.INVALID_SIGNATURE); }
                target.CommonKey = Call.NewKey();
                target.AuthCount = 0;
                target.SessionKey = "";
                return Wire.Dict("user_id", target.PersonId, "common_key", c.Mask(target.CommonKey));
            });

            On("/multiquest/user_init", c => Ok());
            On("/multiquest/offer", c => {
                var a = c.Account;
                var s = Stage(c);
                if (s == null) { throw new ApiException(ErrorCode.QUEST_NOT_FOUND); }
                if (!Unlocked(c.State, a, s)) { throw new ApiException(ErrorCode.QUEST_STAGE_IS_LOCKED); }
                var m = new MultiStage { Code = (int)c.State.NextId(), Master = a.PersonId, Stage = s };
                m.Members.Add(a.PersonId);
                c.State.Multi[m.Code] = m;
                return Wire.Dict("stage", MultiStageWire(c, m), "enemy_group_list", c.State.Masters.EnemyGroups(s), "invitation_path", "/multi/" + m.Code);
            });
            On("/multiquest/stage_start", c => {
                var m = MultiOf(c);
                if (m.Started) { throw new ApiException(ErrorCode.MULTIQUEST_STARTED); }
                foreach (var id in c.Longs("party_ids")) {
                    var owner = c.State.Accounts.FirstOrDefault(x => x.Parties.Any(p => p.Id == id));
                    if (owner != null && !m.Members.Contains(owner.PersonId)) { m.Members.Add(owner.PersonId); }
                }
                if (!m.Members.Contains(c.Account.PersonId)) { m.Members.Add(c.Account.PersonId); }
                int stamina = c.State.StaminaNow(c.Account);
                if (stamina < StaminaPerStage) { throw new ApiException(ErrorCode.STAMINA_NOT_ENOUGH); }
                c.State.SetStamina(c.Account, stamina - StaminaPerStage);
                m.Started = true;
                return Wire.Dict("start_info", StartInfo(c.State, m.Stage, c.Account, new List<object>()),
                    "mission_results", m.Members.Select(id => (object)Wire.Dict("person_id", id, "mission_status_list", MissionStatus(c.State.Person(id), m.Stage))).ToList());
            });
            On("/multiquest/quest_continue", c => { MultiOf(c); c.State.Pay(c.Account, 3, 0, 1); return Ok(); });
            On("/multiquest/stage_failed", c => { var m = MultiOf(c); m.Ended = true; return Wire.Dict("person", Wire.Person(c.State, c.Account)); });
            On("/multiquest/stage_clear", c => {
                var a = c.Account;
                var m = MultiOf(c);
                var s = m.Stage;
                bool first = !Cleared(a, s);
                if (first) { a.Results.Add(new StageResult { AreaId = s.AreaId, StageId = s.Id, Difficulty = s.Difficulty }); c.State.Give(a, 3, 0, 1); }
                a.Coin += s.Coin;
                c.State.AddItem(a, s.DropItemId, 1);
                c.State.AddPersonExp(a, s.PersonExp);
                var party = a.Parties.First(p => p.Id == a.CurrentPartyId);
                var mastered = new List<object>();
                foreach (var pm in party.Members) {
                    var chara = a.Character(pm.StackId);
                    if (c.State.AddJobExp(a, chara, 10 * s.PersonExp) != null) {
                        mastered.Add(Wire.Dict("character_stack_id", (int)chara.StackId, "job_m_id", chara.CurrentJob, "master_bonus", c.State.Masters.JobMaster(chara.CurrentJob)["master_bonus"]));
                    }
                }
                // Each remaining member's device clears it; the last one's ends it.
                var remain = c.Longs("remain_person_ids").Select(x => (int)x).ToList();
                m.Cleared.Add(a.PersonId);
                m.Ended = remain.All(m.Cleared.Contains);
                return Wire.Dict("history", Wire.Dict("id", m.Code, "person_id", a.PersonId, "result", c.Str("result"), "cleared", true, "score", null,
                        "total_coin", s.Coin, "character_exp", 10 * s.PersonExp, "bonus_exp_rate", 100, "bonus_coin_rate", 100, "enemy_group_ids", null,
                        "enemy_drop", new List<object>(), "stage_drop", Wire.Dict((m.Members.IndexOf(a.PersonId) + 1).ToString(), s.DropItemId),
                        "partners", m.Members.Where(id => id != a.PersonId).Select(id => (object)Wire.SimplePerson(c.State, c.State.Person(id))).ToList(),
                        "random_drop", null, "initial_person_list", m.Members.Cast<object>().ToList()),
                    "master_bonuses", mastered, "achieved_mission_ids", new List<object>(), "first_encounters", new List<object>(),
                    "encounter_achieved_count", 0, "person", Wire.Person(c.State, a), "stage_unlocked", first, "next_area", null, "next_difficulty", null,
                    "mission_comp_incentive", null, "area_first_clear_incentive", null,
                    "stage_first_clear_incentive", first ? Masters.Incentive(s.Id, "QUEST_STAGE_FIRST_CLEAR", 3, 0, 1) : null,
                    "friend_person_ids", remain.Where(id => a.Friends.Contains(id)).Cast<object>().ToList(), "first_encount_summery_count", 0);
            });
        }

        private static FriendRequest TakeRequest(Call c, bool toMe)
        {
            var a = c.Account;
            long id = c.Long("friend_request_id", c.Long("request_id"));
            int person = c.Int("person_id", c.Int("to_person_id", c.Int("from_person_id")));
            var r = c.State.FriendRequests.FirstOrDefault(x => (toMe ? x.To == a.PersonId : x.From == a.PersonId)
                && (x.Id == id || (toMe ? x.From : x.To) == person));
            if (r == null) { throw new ApiException(ErrorCode.INVALID_FRIEND_ID); }
            c.State.FriendRequests.Remove(r);
            return r;
        }

        private static Dictionary<string, object> Link(Call c, int serviceType)
        {
            string sns = c.Str("sns_id");
            if (sns.Length == 0) { throw new ApiException(ErrorCode.DATA_LINK_ERROR); }
            var a = c.Account;
            // An id linked to another account offers the choice of the two (options).
            var other = c.State.Accounts.FirstOrDefault(x => x != a && x.DataLinkIds.ContainsKey(serviceType) && x.DataLinkIds[serviceType] == sns);
            var options = new List<object>();
            if (other != null) {
                foreach (var x in new[] { a, other }) {
                    options.Add(Wire.Dict("player_id", x.PersonId.ToString(), "terminal_id", "", "service_id", sns, "service_type", serviceType,
                        "data_link_type", 1, "option_type", x == a ? 1 : 2, "game_data", "", "data_link_id", x.PersonId, "to_be_isolated", false,
                        "selected", x == other, "updated", (int)c.State.Now, "person", Wire.Person(c.State, x)));
                }
            }
            else {
                a.DataLinkIds[serviceType] = sns;
            }
            var d = Wire.Dict("options", options, "purchased_stone", a.PurchasedStone);
            if (serviceType == 3 || serviceType == 4) { d["incentive"] = null; }
            return d;
        }

        private static MultiStage MultiOf(Call c)
        {
            MultiStage m;
            if (!c.State.Multi.TryGetValue(c.Int("multi_stage_code"), out m)) { throw new ApiException(ErrorCode.QUEST_NOT_FOUND); }
            if (m.Ended) { throw new ApiException(ErrorCode.MULTIQUEST_ALREADY_ENDED); }
            return m;
        }

        private static Dictionary<string, object> MultiStageWire(Call c, MultiStage m)
        {
            return Wire.Dict("code", m.Code, "master_person_id", m.Master, "stage_id", m.Stage.Id, "area_id", m.Stage.AreaId, "difficulty", m.Stage.Difficulty,
                "party", m.Members.Select(id => {
                    var p = c.State.Person(id);
                    var leader = Wire.Leader(p);
                    return (object)Wire.Dict("person_id", id, "character_m_id", leader.CharacterId, "job_m_id", leader.CurrentJob, "luck", 1,
                        "accessory_m_id", p.Accessories.Where(x => x.Id == leader.AccessoryId).Select(x => x.AccessoryId).FirstOrDefault());
                }).ToList(), "enemy_group_ids", null, "enemy_drop", new List<object>());
        }
    }
}
