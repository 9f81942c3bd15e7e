using System.Collections.Generic;
using Peldaria;

namespace Jalvezo.Common
{
	/// <summary>
	/// What a multiplayer room is created with: its code and the quest it departs for, as the
	/// departure ticket holds them.
	/// </summary>
	public class MultiRoomParameter
	{
		public MultiRoomParameter(int roomCode, int areaId, int stageId, DifficultyCode difficulty, string comment, bool isPrivate, List<QuestBoostContent> boostContents)
		{
			RoomCode = roomCode;
			AreaId = areaId;
			StageId = stageId;
			Difficulty = difficulty;
			Comment = comment;
			IsPrivate = isPrivate;
			BoostContents = boostContents;
		}

		public int RoomCode { get; private set; }
		public int AreaId { get; private set; }
		public int StageId { get; private set; }
		public DifficultyCode Difficulty { get; private set; }
		public string Comment { get; private set; }
		public bool IsPrivate { get; private set; }
		public List<QuestBoostContent> BoostContents { get; private set; }
	}
}
