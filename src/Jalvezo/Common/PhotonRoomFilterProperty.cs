/*
 * Describes the room attributes used to filter rooms (room code, area, stage, difficulty, privacy)
 * and maps them to and from a Photon hashtable under public keys. It also derives a display title
 * from master data for the area or stage. Each value sits in a nullable field, so Serialize writes
 * only the ones that were set, while the properties report defaults for unset ones.
 */
using Peldaria;

namespace Jalvezo.Common
{
    public class PhotonRoomFilterProperty
    {
        public const string RoomCodeKey = ":r";
        public const string AreaIdKey = ":a";
        public const string StageIdKey = ":s";
        public const string DifficultyKey = ":d";
        public const string IsPrivateKey = ":p";

        /// <summary>
        /// Null means "not set": the property getters turn it into 0, false or the default
        /// difficulty, and Serialize skips the key.
        /// </summary>
        int? roomCode;
        int? areaId;
        int? stageId;
        DifficultyCode? difficulty;
        bool? isPrivate;

        string title;

        public PhotonRoomFilterProperty(int roomCode, int areaId, int stageId, DifficultyCode difficulty, bool isPrivate)
        {
            this.roomCode = roomCode;
            this.areaId = areaId;
            this.stageId = stageId;
            this.difficulty = difficulty;
            this.isPrivate = isPrivate;
        }

        /// <summary>
        /// Expects every filter key to be present, with numbers boxed as long and the private flag
        /// as bool. A missing key or another boxed type makes the unboxing cast throw.
        /// </summary>
        public PhotonRoomFilterProperty(ExitGames.Client.Photon.Hashtable hash)
        {
            RoomCode = (int)(long)hash[RoomCodeKey];
            AreaId = (int)(long)hash[AreaIdKey];
            StageId = (int)(long)hash[StageIdKey];
            // Unboxes to long first and then narrows. Unboxing straight to int or the enum would
            // throw on a boxed long.
            Difficulty = (DifficultyCode)(int)(long)hash[DifficultyKey];
            IsPrivate = (bool)hash[IsPrivateKey];
        }

        public PhotonRoomFilterProperty()
        {
        }

        public int RoomCode { get{ return roomCode.GetValueOrDefault(); } set{ roomCode = value; } }

        public int AreaId { get{ return areaId.GetValueOrDefault(); } set{ areaId = value; } }

        public int StageId { get{ return stageId.GetValueOrDefault(); } set{ stageId = value; } }

        public DifficultyCode Difficulty { get{ return difficulty.GetValueOrDefault(); } set{ difficulty = value; } }

        public bool IsPrivate { get{ return isPrivate.GetValueOrDefault(); } set{ isPrivate = value; } }

        public string Title
        {
            get
            {
                // Computed on first read and cached. Area and stage must already be set, because
                // later changes do not refresh a cached title. A null name is not cached and is
                // looked up again on the next read.
                if (title == null)
                {
                    title = GetTitle(AreaId, StageId);
                }
                return title;
            }
        }

		public ExitGames.Client.Photon.Hashtable Serialize()
		{
			var hash = new ExitGames.Client.Photon.Hashtable ();

            if (roomCode.HasValue)
            {
                hash.Add(RoomCodeKey, roomCode);
            }
			if (areaId.HasValue) 
			{
				hash.Add (AreaIdKey, areaId);
			}
			if (stageId.HasValue) 
			{
				hash.Add (StageIdKey, stageId);
			}
            if (difficulty.HasValue)
			{
				// The difficulty is written as a short rather than as the enum value.
				hash.Add (DifficultyKey, (short)difficulty.Value);
			}
			if (isPrivate.HasValue) 
			{
				hash.Add (IsPrivateKey, isPrivate);
			}

            return hash;
		}

		private string GetTitle(int areaId, int stageId)
		{
			string name;
			// A stage id of 0 takes the area's name; any other value takes the stage's name for
			// the area and stage pair. A fresh master connection is opened and disposed per
			// lookup.
			if (stageId == 0)
			{
				using (var connection = new QuestAreaMasterConnection ())
				{
					var area = connection.GetByAreaId (areaId);
					name = area.Name;
				}
			}
			else
			{
				using (var connection = new QuestStageModelMasterConnection ())
				{
					var stage = connection.GetByIds (areaId, stageId);
					name = stage.Name;
				}
			}
			return name;
		}
    }
}
