// Stand-in for the game's server: the in-memory state that the API calls read and change (accounts,
// their person, characters, party, items, accessories, presents, friends, missions, quest
// progress), and its wire forms: the JSON objects the client's Peldaria.* classes read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public class JobState { public int JobId; public int Exp; public int Level = 1; public int Luck = 1; public long CreatedAt; public bool ArousalUnlocked; }
    public class Chara { public long StackId; public int CharacterId; public int CurrentJob; public int InitialJob; public long AccessoryId; public List<JobState> Jobs = new List<JobState>();
        /// <summary>The master bonuses of its mastered jobs: passive effect type to percent.</summary>
        public Dictionary<int, int> Mastered = new Dictionary<int, int>(); }
    public class PartyMember { public long StackId; public int JobId; public long AccessoryId; }
    public class Party { public long Id; public int PageId; public List<PartyMember> Members = new List<PartyMember>(); }
    public class Accessory { public long Id; public int AccessoryId; public long AddedAt; public List<int[]> Effects = new List<int[]>(); }
    public class Present { public int Id; public int ContentType; public int ContentId; public int Amount; public string Title; public int Route; public long CreatedAt; }
    public class FriendRequest { public long Id; public int From; public int To; public long At; }
    public class StageResult { public int AreaId, StageId; public int Difficulty; public bool[] Missions = new bool[3]; public int Highscore; }

    public class Account
    {
        public int PersonId;
        public string Uuid = "";
        public string CommonKey = "";
        public string SessionKey = "";
        public int AuthCount;
        public string Name = "";
        public int Exp, Stone, PurchasedStone, Coin, Medal, MissionPoint, ChallengePoint;
        public int Stamina; public long StaminaFullAt;
        public long CreatedAt, LastLoginAt;
        public string Comment = "";
        public int Language = 2;
        public bool IsAdult, ReviewDone, PushEnable = true;
        public int MaxPercent, MaxChains, MaxPanels;
        public int TutorialCharacterId;
        public List<Chara> Characters = new List<Chara>();
        public List<Party> Parties = new List<Party>();
        public long CurrentPartyId;
        public Dictionary<int, int> Items = new Dictionary<int, int>();
        public Dictionary<int, long> ItemAddedAt = new Dictionary<int, long>();
        public List<Accessory> Accessories = new List<Accessory>();
        public List<Present> Presents = new List<Present>();
        public HashSet<int> Friends = new HashSet<int>();
        public HashSet<int> CpSentToday = new HashSet<int>();
        public List<StageResult> Results = new List<StageResult>();
        public List<int> SeenScenarios = new List<int>();
        public Dictionary<string, object> Progress;
        public long SessionId;
        public int LoginBonusDay; public long LoginBonusAt;
        public Dictionary<int, int> MissionDone = new Dictionary<int, int>();
        public HashSet<int> OpenedPanels = new HashSet<int>();
        public List<Dictionary<string, object>> GachaHistory = new List<Dictionary<string, object>>();
        public List<Dictionary<string, object>> ShopHistory = new List<Dictionary<string, object>>();
        public List<Dictionary<string, object>> StoneHistory = new List<Dictionary<string, object>>();
        public Dictionary<int, int> ExchangeCount = new Dictionary<int, int>();
        public List<int[]> DataLinks = new List<int[]>();
        public Dictionary<int, string> DataLinkIds = new Dictionary<int, string>();
        public HashSet<int> ReadMails = new HashSet<int>();
        public int SpecialPlayCount;
        public string WorldChannelId = "1"; // the chat's world room

        public Chara Character(long stackId)
        {
            var c = Characters.FirstOrDefault(x => x.StackId == stackId);
            if (c == null) { throw new ApiException(Peldaria.ErrorCode.BAD_REQUEST); }
            return c;
        }
    }

    public class GameState
    {
        public readonly Masters Masters;
        public readonly List<Account> Accounts = new List<Account>();
        public readonly List<FriendRequest> FriendRequests = new List<FriendRequest>();
        public readonly Dictionary<int, MultiStage> Multi = new Dictionary<int, MultiStage>();
        public readonly string Symbol = Guid.NewGuid().ToString("N").Substring(0, 12);
        public long TimeOffset;
        private long nextId = 1000;
        public Account LastLogin;
        /// <summary>While set, every API call answers MAINTENANCE with this description (at the start: the setting GAME_SERVER_MAINTENANCE).</summary>
        public string Maintenance = Environment.GetEnvironmentVariable("GAME_SERVER_MAINTENANCE");
        /// <summary>Draws (gacha, drops) come from a fixed seed, so runs repeat.</summary>
        public readonly Random Rng = new Random(1);

        public GameState(ClientDb db)
        {
            Masters = new Masters(db);
            // Two resident players, so friends, helpers and rankings have someone to show.
            foreach (var name in new[] { "Alda", "Brem" }) {
                var a = NewAccount(name);
                a.Exp = 1000;
                a.Comment = "Hello";
            }
        }

        public long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + TimeOffset; } }
        public long NextId() { return ++nextId; }

        public Account Person(int id)
        {
            return Accounts.FirstOrDefault(a => a.PersonId == id);
        }

        public Account NewAccount(string name)
        {
            var a = new Account { PersonId = 100001 + Accounts.Count, Name = name, Coin = 10000, Stone = 50, Medal = 0,
                CreatedAt = Now, LastLoginAt = Now, Stamina = Masters.StaminaMax, MaxPercent = 100, MaxChains = 10, MaxPanels = 10 };
            Accounts.Add(a);
            // A party is three (the quest's places and the party screens have no empty place): the main character and the
            // first two of the tutorial quest's characters.
            var members = new[] { Masters.MainCharacterId }.Concat(Masters.Db.Query("SELECT character_m_id FROM tutorial_character_m ORDER BY character_m_id LIMIT 2")
                .Select(r => Masters.Int(r["character_m_id"]))).Select(id => AddCharacter(a, id, Masters.CharacterJobs[id][0])).ToList();
            for (int page = 1; page <= 3; page++) {
                var party = new Party { Id = NextId(), PageId = page };
                foreach (var m in members) party.Members.Add(new PartyMember { StackId = m.StackId, JobId = m.CurrentJob });
                a.Parties.Add(party);
            }
            a.CurrentPartyId = a.Parties[0].Id;
            AddItem(a, 1, 5);
            AddItem(a, 30, 3);
            a.Presents.Add(new Present { Id = (int)NextId(), ContentType = 3, Amount = 10, Title = "PRESENT_TITLE_WELCOME", Route = 4, CreatedAt = Now });
            a.Presents.Add(new Present { Id = (int)NextId(), ContentType = 2, ContentId = 20, Amount = 1, Title = "PRESENT_TITLE_WELCOME", Route = 4, CreatedAt = Now });
            a.Presents.Add(new Present { Id = (int)NextId(), ContentType = 8, ContentId = 1, Amount = 2, Title = "PRESENT_TITLE_WELCOME", Route = 4, CreatedAt = Now });
            a.Presents.Add(new Present { Id = (int)NextId(), ContentType = 2, ContentId = 10, Amount = 2, Title = "PRESENT_TITLE_WELCOME", Route = 4, CreatedAt = Now });
            return a;
        }

        /// <summary>A new character, or, when it is already held, the job added to the one held.</summary>
        public Chara AddCharacter(Account a, int characterId, int jobId)
        {
            var c = a.Characters.FirstOrDefault(x => x.CharacterId == characterId);
            if (c == null) {
                c = new Chara { StackId = NextId(), CharacterId = characterId, CurrentJob = jobId, InitialJob = jobId };
                a.Characters.Add(c);
            }
            var job = c.Jobs.FirstOrDefault(j => j.JobId == jobId);
            if (job == null) {
                c.Jobs.Add(new JobState { JobId = jobId, CreatedAt = Now });
            }
            else {
                job.Luck++;
            }
            return c;
        }

        public void AddItem(Account a, int itemId, int amount)
        {
            int have;
            a.Items.TryGetValue(itemId, out have);
            a.Items[itemId] = have + amount;
            a.ItemAddedAt[itemId] = Now;
        }

        public void UseItem(Account a, int itemId, int amount)
        {
            int have;
            a.Items.TryGetValue(itemId, out have);
            if (have < amount) { throw new ApiException(Peldaria.ErrorCode.BAD_REQUEST); }
            if (have == amount) { a.Items.Remove(itemId); } else { a.Items[itemId] = have - amount; }
        }

        public Accessory AddAccessory(Account a, int accessoryId)
        {
            var acc = new Accessory { Id = NextId(), AccessoryId = accessoryId, AddedAt = Now };
            var m = Masters.Accessories[accessoryId];
            acc.Effects.Add(new[] { 1, Masters.Int(m["passive_effect_m_id1"]), Masters.Int(m["effect1_value1"]), Masters.Int(m["effect1_value2"]) });
            if (Masters.Int(m["passive_effect_m_id2"]) != 0) {
                acc.Effects.Add(new[] { 2, Masters.Int(m["passive_effect_m_id2"]), Masters.Int(m["effect2_value1"]), Masters.Int(m["effect2_value2"]) });
            }
            a.Accessories.Add(acc);
            return acc;
        }

        /// <summary>Gives a content (ContentType) to the account: stone, coin, medal, item, character, accessory.</summary>
        public void Give(Account a, int contentType, int contentId, int amount)
        {
            switch (contentType) {
            case 1:
            case 11:
            case 12:
                // A character, its job tree taken by exchange (external_job_tree), or a lent character.
                AddCharacter(a, contentId, Masters.CharacterJobs[contentId][0]);
                break;
            case 2: AddItem(a, contentId, amount); break;
            case 3: a.Stone += amount; StoneLog(a, 1, amount); break;
            case 5: a.Coin += amount; break;
            case 6: a.Medal += amount; break;
            case 7: a.MissionPoint += amount; break;
            case 8: for (int i = 0; i < Math.Max(1, amount); i++) { AddAccessory(a, contentId); } break;
            }
        }

        public void Pay(Account a, int costType, int costId, int amount)
        {
            switch (costType) {
            case 3:
                if (a.Stone + a.PurchasedStone < amount) { throw new ApiException(Peldaria.ErrorCode.STONE_USE_ERROR); }
                int free = Math.Min(a.Stone, amount);
                a.Stone -= free;
                a.PurchasedStone -= amount - free;
                StoneLog(a, 2, amount);
                break;
            case 5:
                if (a.Coin < amount) { throw new ApiException(Peldaria.ErrorCode.BAD_REQUEST); }
                a.Coin -= amount;
                break;
            case 6:
                if (a.Medal < amount) { throw new ApiException(Peldaria.ErrorCode.BAD_REQUEST); }
                a.Medal -= amount;
                break;
            case 2: UseItem(a, costId, amount); break;
            }
        }

        /// <summary>The stone history (StoneHistory): stones gained (type 1) and spent (type 2), newest first.</summary>
        void StoneLog(Account a, int type, int amount)
        {
            a.StoneHistory.Insert(0, Wire.Dict("id", NextId(), "type", type, "platform", 0, "free_stone", amount, "apple_stone", 0, "google_stone", 0,
                "name_id", "", "memo", "", "created_at", Now));
        }

        /// <summary>Stamina regenerates one point each StaminaSeconds up to the maximum.</summary>
        public int StaminaNow(Account a)
        {
            if (a.Stamina >= Masters.StaminaMax) { return a.Stamina; }
            if (a.StaminaFullAt <= Now) { return Masters.StaminaMax; }
            long left = (a.StaminaFullAt - Now + Masters.StaminaSeconds - 1) / Masters.StaminaSeconds;
            return (int)Math.Max(0, Masters.StaminaMax - left);
        }

        public void SetStamina(Account a, int value)
        {
            a.Stamina = value;
            a.StaminaFullAt = value >= Masters.StaminaMax ? Now : Now + (long)(Masters.StaminaMax - value) * Masters.StaminaSeconds;
        }

        public void AddPersonExp(Account a, int exp)
        {
            int before = Masters.PersonLevel(a.Exp);
            a.Exp += exp;
            int after = Masters.PersonLevel(a.Exp);
            if (after > before) {
                a.Stone += after - before;
                SetStamina(a, Math.Max(StaminaNow(a), Masters.StaminaMax));
            }
        }

        /// <summary>Adds exp to the character's current job; a job that reaches its max level is
        /// mastered and gives its master bonus (the job master's accessory), which is returned.</summary>
        public Accessory AddJobExp(Account a, Chara c, int exp)
        {
            var job = c.Jobs.First(j => j.JobId == c.CurrentJob);
            var def = Masters.Jobs[job.JobId];
            int maxLevel = Masters.MaxLevel(def.Rarity);
            bool wasMax = job.Level >= maxLevel;
            job.Exp = Math.Min(Masters.TotalExp(maxLevel), job.Exp + exp);
            while (job.Level < maxLevel && Masters.TotalExp(job.Level + 1) <= job.Exp) { job.Level++; }
            if (wasMax || job.Level < maxLevel) {
                return null;
            }
            int rate;
            c.Mastered.TryGetValue(Masters.MasterBonusType, out rate);
            c.Mastered[Masters.MasterBonusType] = rate + Masters.MasterBonusValue;
            return AddAccessory(a, 1);
        }
    }
}
