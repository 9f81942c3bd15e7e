// Stand-in for the game's server: the API's routes, one small handler per path of
// Peldaria.ApiDictionary (under /<ApiDictionary.Version>). A handler reads the call's parameters,
// changes the state and returns the fields of the path's Peldaria.*Response; timestamp and
// error_code are added by the server.
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;

namespace GameServer
{
    public static partial class Api
    {
        public delegate Dictionary<string, object> Handler(Call c);

        public static readonly Dictionary<string, Handler> Routes = new Dictionary<string, Handler>();

        static Api()
        {
            RegisterAccount();
            RegisterCharacters();
            RegisterQuests();
            RegisterShop();
            RegisterSocial();
            RegisterMissing();
        }

        private static void On<T>(string path, Handler h) { Routes[path] = h; }

        private static void On(string path, Handler h) { Routes[path] = h; }

        /// <summary>An answer with no fields of its own: the response class reads nothing else.</summary>
        private static Dictionary<string, object> Ok() { return new Dictionary<string, object>(); }

        /// <summary>Paths of ApiDictionary that have no handler yet answer a plain success.</summary>
        private static void RegisterMissing()
        {
            foreach (var info in ApiDictionary.Get().Values) {
                if (!Routes.ContainsKey(info.Path)) {
                    Console.Error.WriteLine("GameServer: no handler for " + info.Path + ", answering a plain success");
                    Routes[info.Path] = c => Ok();
                }
            }
        }

        private static void RegisterAccount()
        {
            On("/tools/get_master_version", c => Wire.Dict("version", Masters.Int(c.State.Masters.Db.Query("SELECT MAX(version) AS v FROM masterdata_version")[0]["v"])));
            On("/tools/timestamp", c => Ok());
            On("/tools/ng_word_checker", c => Ok());
            On("/tools/store_debug_console", c => Ok());

            On("/account/create", c => {
                if (c.RandomString == null) { throw new ApiException(ErrorCode.INVALID_SIGNATURE); }
                string name = c.Str("name").Trim();
                if (name.Length == 0 || name.Length > 10) { throw new ApiException(ErrorCode.INVALID_PLAYERNAME_LENGTH); }
                var a = c.State.NewAccount(name);
                a.CommonKey = Call.NewKey();
                a.AuthCount = 0;
                return Wire.Dict("user_id", a.PersonId, "common_key", c.Mask(a.CommonKey));
            });
            On("/account/login", c => {
                var a = c.Account;
                a.AuthCount++;
                a.SessionKey = Call.NewKey();
                a.LastLoginAt = c.State.Now;
                c.State.LastLogin = a;
                var d = Wire.Me(c.State, a);
                d["session_key"] = c.Mask(a.SessionKey);
                d["quest_progress"] = a.Progress == null ? null : Progress(a);
                // Chat and the WSNet lobby are served on this same host and port (Chat/ChatServer.cs, WsNet/WsNetEndpoints.cs).
                string host = c.Host;
                d["chat_app_code"] = "game-chat";
                d["chat_ws_server"] = "ws://" + host + "/chat";
                d["wsnet_lobby_server"] = "http://" + host + "/wsnet/lobby";
                return d;
            });
            On("/account/validate_name", c => {
                string name = c.Str("name").Trim();
                if (name.Length == 0 || name.Length > 10) { throw new ApiException(ErrorCode.INVALID_PLAYERNAME_LENGTH); }
                return Wire.Dict("name", name);
            });
            On("/account/refund", c => Wire.Dict("details", new List<object>(), "free_stone", c.Account.Stone, "purchased_stone", c.Account.PurchasedStone,
                "refund_url", "", "refund_token", ""));

            On("/person/me", c => Wire.Me(c.State, c.Account));
            On("/person/update_profile", c => {
                string name = c.Str("name", c.Account.Name).Trim();
                if (name.Length == 0 || name.Length > 10) { throw new ApiException(ErrorCode.INVALID_PLAYERNAME_LENGTH); }
                c.Account.Name = name;
                ChatService.ChatServer.Instance.Rename(c.Account.PersonId.ToString(), name);
                return Ok();
            });
            On("/person/update_comment", c => { c.Account.Comment = c.Str("comment"); return Ok(); });
            On("/person/get_setting", c => Wire.Dict("language", c.Account.Language, "push_enable_information", c.Account.PushEnable));
            On("/person/update_setting", c => {
                if (c.Has("language")) { c.Account.Language = c.Int("language"); }
                if (c.Has("push_enable_information")) { c.Account.PushEnable = c.Bool("push_enable_information"); }
                return Ok();
            });
            On("/person/recovery_stamina", c => {
                var a = c.Account;
                if (c.State.StaminaNow(a) >= c.State.Masters.StaminaMax) { throw new ApiException(ErrorCode.STAMINA_IS_MAX); }
                c.State.Pay(a, 3, 0, c.State.Masters.StaminaCost);
                c.State.SetStamina(a, c.State.StaminaNow(a) + c.State.Masters.StaminaMax);
                return Wire.Dict("person", Wire.Person(c.State, a));
            });
            On("/person/review_footprint", c => { c.Account.ReviewDone = true; return Wire.Dict("me", Wire.Person(c.State, c.Account)); });
            // The event icon is the kind of the open special area (101, as the person's opening_special_area_ids).
            On("/person/my_notification", c => {
                var a = c.Account;
                return Wire.Dict("challenge_point", a.MissionPoint, "new_request_count", c.State.FriendRequests.Count(r => r.To == a.PersonId && r.Id > c.Long("checked_request_id")),
                    "special_gacha_end_at", c.State.Masters.Gachas.Any(g => g.Type == 3) ? (object)(c.State.Now / 86400 * 86400 + 7 * 86400) : null, "mission_any_completed", Missions(c.State, a).Any(m => m.Status == 3),
                    "special_event_icon", Masters.Int(c.State.Masters.Db.Query("SELECT kind FROM quest_area_m WHERE id = 101")[0]["kind"]), "opened_exchange_shops", new List<object> { c.State.Masters.ExchangeShopMaster(c.State.Now) });
            });
            On("/person/profile", c => {
                var other = c.State.Person(c.Int("person_id"));
                if (other == null) { throw new ApiException(ErrorCode.PERSON_ID_NOT_FOUND); }
                return Wire.Dict("person", Wire.OtherPerson(c.State, other), "friend_status", FriendStatus(c.State, c.Account, other));
            });
            On("/person/simple_profile", c => Wire.Dict("persons", c.Longs("person_ids").Select(id => c.State.Person((int)id)).Where(p => p != null)
                .Select(p => (object)Wire.SimplePerson(c.State, p)).ToList()));
            On("/person/facebook_persons", c => Wire.Dict("persons", new List<object>()));
            On("/person/announce", c => Ok());

            On("/login_bonus/get", c => {
                var a = c.Account;
                // One bonus a day, into the present box (route login_bonus): item 1, as many as the day of the seven-day round.
                long today = c.State.Now / 86400;
                Dictionary<string, object> normal = null;
                if (a.LoginBonusAt != today) {
                    a.LoginBonusAt = today;
                    a.LoginBonusDay = a.LoginBonusDay % 7 + 1;
                    a.Presents.Add(new Present { Id = (int)c.State.NextId(), ContentType = 2, ContentId = 1, Amount = a.LoginBonusDay, Title = "LOGIN_BONUS_TITLE", Route = 1, CreatedAt = c.State.Now });
                    normal = Masters.Incentive(a.LoginBonusDay, "LOGIN_BONUS_TITLE", 2, 1, a.LoginBonusDay);
                }
                var round = Enumerable.Range(1, 7).Select(day => (object)Wire.Dict("day", day, "content", Masters.Incentive(day, "LOGIN_BONUS_TITLE", 2, 1, day))).ToList();
                return Wire.Dict("normal_bonus", normal, "total_bonus", null,
                    "login_status", Wire.Dict("day", a.LoginBonusDay, "round_id", 1, "total_day", a.LoginBonusDay, "achieved_at", (int)c.State.Now, "round_incentives", round),
                    "external_bonus", new List<object>(), "cp_receive_count", 0, "cp_receive_amount", 0);
            });
            On("/mailbox/list", c => Wire.Dict("mailbox_list", new List<object> {
                Wire.Dict("id", 1, "title", "MAIL_TITLE_WELCOME", "body", "MAIL_BODY_WELCOME", "has_read", c.Account.ReadMails.Contains(1), "created_at", c.Account.CreatedAt) }));
            On("/mailbox/read", c => { c.Account.ReadMails.Add(c.Int("id", 1)); return Ok(); });
            On("/inquiry/send", c => Ok());
            On("/invitation/create_url", c => Wire.Dict("invitation_url", "http://127.0.0.1/invite/" + c.Account.PersonId, "code", c.Account.PersonId.ToString()));
            On("/invitation/upload_code", c => {
                int code;
                if (!int.TryParse(c.Str("code"), out code) || c.State.Person(code) == null || code == c.Account.PersonId) {
                    throw new ApiException(ErrorCode.INVITATION_INVALID_CODE);
                }
                c.State.Give(c.Account, 3, 0, 5);
                return Wire.Dict("updated", true);
            });
        }

        private static int FriendStatus(GameState s, Account me, Account other)
        {
            if (me.Friends.Contains(other.PersonId)) { return 3; }
            if (s.FriendRequests.Any(r => r.From == me.PersonId && r.To == other.PersonId)) { return 1; }
            if (s.FriendRequests.Any(r => r.To == me.PersonId && r.From == other.PersonId)) { return 2; }
            return 0;
        }
    }
}
