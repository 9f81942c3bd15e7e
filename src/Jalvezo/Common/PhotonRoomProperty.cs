/*
 * Holds the full state of a multiplayer quest room: the comment, the owner's profile and title
 * character, the quest start info, mission status and boost levels. The filter attributes are
 * delegated to a PhotonRoomFilterProperty. It builds the room's Photon hashtable by merging its
 * own keys with the filter's, and rebuilds itself from such a hashtable. Boosts travel as a flat
 * int array and are turned back into contents through the boost master data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Peldaria;

namespace Jalvezo.Common
{
	public class PhotonRoomProperty
	{
		const string CommentKey = "a";
		const string OwnerPersonIdKey = "b";
        const string OwnerNameKey = "c";
		const string OwnerRankKey = "d";
        const string CharaMasterIdKey = "e";
		const string JobMasterIdKey = "f";
		const string JobKindKey = "g";
        const string CharaLvKey = "h";
        const string RarityKey = "i";
        const string PreRegistrationKey = "j";
		const string QuestInfoKey = "k";
		const string MissionStatusKey = "l";
		const string BoostTypeAndLevelsKey = "m";

		/// <summary>
		/// Lists the filter keys plus the comment, owner, character and boost keys. The quest info
		/// and mission status keys are left out.
		/// </summary>
		public static readonly string[] PropertyKeysForRoom = {
            PhotonRoomFilterProperty.RoomCodeKey,
            PhotonRoomFilterProperty.AreaIdKey,
            PhotonRoomFilterProperty.StageIdKey,
            PhotonRoomFilterProperty.DifficultyKey,
            PhotonRoomFilterProperty.IsPrivateKey,
			CommentKey,
			OwnerPersonIdKey,
            OwnerNameKey,
			OwnerRankKey,
			CharaMasterIdKey,
			JobMasterIdKey,
			JobKindKey,
            CharaLvKey,
            RarityKey,
            PreRegistrationKey,
			BoostTypeAndLevelsKey
		};

		public PhotonRoomProperty ()
        {
        }

		public PhotonRoomProperty (ExitGames.Client.Photon.Hashtable hash)
        {
			// Missing keys fall back to default values through GetValueOrDefault, but the filter
			// constructor below throws on any missing filter key.
			BoostContents = DeserializeBoostContents (hash);
			Comment = GetValueOrDefault<string>(hash, CommentKey);
            FilterProperty = new PhotonRoomFilterProperty(hash);
			QuestInfo = GetValueOrDefault<QuestStageStartInfo> (hash, QuestInfoKey);
			MissionStatus = GetValueOrDefault<PersonQuestStageMission[]> (hash, MissionStatusKey);
			// The job kind comes back as a short and is cast to the enum, matching the short
			// written by Serialize.
			Owner = new MultiRoomOwner (
						GetValueOrDefault<int>(hash, OwnerPersonIdKey),
					    GetValueOrDefault<string>(hash, OwnerNameKey),
						GetValueOrDefault<int>(hash, OwnerRankKey),
						GetValueOrDefault<int>(hash, CharaMasterIdKey),
						GetValueOrDefault<int>(hash, JobMasterIdKey),
						(JobKind)GetValueOrDefault<short>(hash, JobKindKey),
                        GetValueOrDefault<int>(hash, CharaLvKey),
                        GetValueOrDefault<int>(hash, RarityKey),
                        GetValueOrDefault<bool>(hash, PreRegistrationKey)
					);
        }

		public PhotonRoomProperty (int roomCode, int areaId, int stageId, DifficultyCode difficulty, bool isPrivate, 
            string comment, List<QuestBoostContent> boostContents, PrivatePerson owner, PartyCharacter titleChara,
            List<QuestEnemyGroupMaster> enemyGroupList)
        {
			BoostContents = boostContents;
            Comment = comment;
            FilterProperty = new PhotonRoomFilterProperty(roomCode, areaId, stageId, difficulty, isPrivate);
			QuestInfo = new QuestStageStartInfo () { enemy_group_list = enemyGroupList};
			// Owner rank comes from the person's level. The character, job, job level, rarity and
			// pre-registration all come from the title character's data.
			Owner = new MultiRoomOwner (owner.id, owner.name, owner.level, titleChara.CharacterInfo.master.id,
                                        titleChara.JobId, titleChara.JobInfo.master.kind, titleChara.JobInfo.level,
                                        titleChara.JobInfo.master.rarity, titleChara.CharacterInfo.pre_registration);
        }

        public string Comment { get; set; }

        public string Title { get{ return FilterProperty.Title; } }

        public int RoomCode { get{ return FilterProperty.RoomCode; } }

        public int AreaId { get{ return FilterProperty.AreaId; } }

        public int StageId { get{ return FilterProperty.StageId; } }

        public DifficultyCode Difficulty { get{ return FilterProperty.Difficulty; } }

        public bool IsPrivate { get{ return FilterProperty.IsPrivate; } }

        public PhotonRoomFilterProperty FilterProperty { get; set; }

        /// <summary>
        /// True when at least one boost content is enabled. An empty list gives false.
        /// </summary>
        public bool IsBoost { get { 
				return BoostContents.Any (c => c.IsEnable);
			} 
		}

        public List<QuestBoostContent> BoostContents { get; private set; }

		public QuestStageStartInfo QuestInfo { get; set; }

		public MultiRoomOwner Owner { get; set; }

		/// <summary>
		/// Read live from the room the client is in now, not from stored data.
		/// </summary>
		public string RoomHash { get{ return PhotonNetwork.room.name; } }

		public PersonQuestStageMission[] MissionStatus { get; set; }

		public ExitGames.Client.Photon.Hashtable Serialize ()
        {
            // Boosts are flattened into type and level pairs: two boosts with types 3 and 5 at
            // levels 2 and 1 become [3, 2, 5, 1].
            var hash = new ExitGames.Client.Photon.Hashtable()
            {
				{ CommentKey, Comment },
				{ OwnerPersonIdKey, Owner.PersonId },
                { OwnerNameKey, Owner.Name },
				{ OwnerRankKey, Owner.Rank },
                { CharaMasterIdKey, Owner.CharaMasterId },
				{ JobMasterIdKey, Owner.JobMasterId },
				{ JobKindKey, (short)Owner.JobKind },
                { CharaLvKey, Owner.CharaLv },
                { RarityKey, Owner.Rarity },
                { PreRegistrationKey, Owner.PreRegistration },
				{ QuestInfoKey, QuestInfo },
				{ MissionStatusKey, MissionStatus },
				{ BoostTypeAndLevelsKey, this.BoostContents.SelectMany(c => new int[]{ (int)c.Type, c.CurrentLevel }).ToArray() },
			};

			// Room keys ("a" to "m") and filter keys (":r" and so on) are disjoint, so merging
			// never meets the same key twice.
			return MergeHashtable (hash, this.FilterProperty.Serialize());
		}

		/// <summary>
		/// Updates the local quest info and mission status, then pushes only those two keys to the
		/// room instead of the whole property set.
		/// </summary>
		public void ApplyQuestStageStartResponse(MultiQuestStageStartResponse response)
		{
			QuestInfo = response.start_info;
			MissionStatus = response.mission_results.ToArray ();
			var hashtable = new ExitGames.Client.Photon.Hashtable () {
				{ QuestInfoKey,  QuestInfo },
				{ MissionStatusKey, MissionStatus }
			};
			PhotonService.Instance.NotifyChangeRoomProperty (hashtable);
		}

		private ExitGames.Client.Photon.Hashtable MergeHashtable (ExitGames.Client.Photon.Hashtable hashtable1, ExitGames.Client.Photon.Hashtable hashtable2)
		{
			// The union runs over key/value pairs in enumeration order, and the copy builds a
			// fresh hashtable holding both sets.
			var src = hashtable1.Union (hashtable2);
			var merged = new ExitGames.Client.Photon.Hashtable ();
			foreach (var r in src)
			{
				merged.Add (r.Key, r.Value);
			}
			return merged;
		}

		/// <summary>
		/// A missing key gives default(T): null, 0 or false. A present key holding another boxed
		/// type makes the cast throw.
		/// </summary>
		private T GetValueOrDefault<T>(ExitGames.Client.Photon.Hashtable hashTable, string key)
		{
			if (hashTable.ContainsKey (key)) 
			{
				return (T)hashTable [key];
			}
			return default(T);
		}

		private List<QuestBoostContent> DeserializeBoostContents(ExitGames.Client.Photon.Hashtable hash)
		{
            var typeAndLevels = GetValueOrDefault<int[]>(hash, BoostTypeAndLevelsKey);
			var contents = new List<QuestBoostContent>();
            // Walks the flat array two at a time. For [3, 2, 5, 1] it reads type 3 at level 2,
            // then type 5 at level 1. A trailing odd element is skipped because i + 1 must stay
            // within the array. Each pair opens its own master connection.
            for (int i = 0; i + 1 < typeAndLevels.Length; i += 2)
			{
				using (var connection = new QuestBoostMasterConnection ())
				{
                    var masters = connection.GetMastersByType((PassiveCharacterEffect)typeAndLevels[i]);
                    contents.Add(new QuestBoostContent(masters, typeAndLevels[i + 1]));
				}
			}
			return contents;
		}
    }
}
