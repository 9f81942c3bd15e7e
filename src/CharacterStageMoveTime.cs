/*
 * Turns a route length into a per-hop move time. Longer routes get faster hops, so a long walk
 * does not drag on.
 */
using UnityEngine;
using System.Linq;

public class CharacterStageMoveTime
{
	private static readonly float MostFastTime = 0.35f;
	private static readonly float MostSlowTime = 1.0f;
	private static readonly int MaxtimeIntervalId = 4;

	// 長距離のステージだと時間をかけすぎるので、移動時間の上限を決める
	public float DecideMoveTime(int targetId, int currentId, Peldaria.QuestAreaResponse questArea)
	{
		var move = Mathf.Abs(targetId - currentId);
		float moveTime;

		// 移動先ID, 移動前のID
		// 1(不可), 4(可)
		bool isTargetLocked = questArea.unlocked_stages.FirstOrDefault(stage => stage.id == targetId).IsMultiOnly;
		bool isPrevLocked = questArea.unlocked_stages.FirstOrDefault(stage => stage.id == currentId).IsMultiOnly;

		int targetLockingId = questArea.unlocked_stages.FirstOrDefault(stage => stage.id == targetId).LockingStageId;
		int prevLockingId = questArea.unlocked_stages.FirstOrDefault(stage => stage.id == currentId).LockingStageId;

		if (isTargetLocked && isPrevLocked) {
			// (4, 1)
			move = Mathf.Abs(targetLockingId - prevLockingId);
		} else if (isTargetLocked) {
			// 　 (1, 1)
			move = Mathf.Abs(targetLockingId - currentId);

		} else if (isPrevLocked) {
			// 　 (4, 4)
			move = Mathf.Abs(targetId - prevLockingId);
		}

		// A zero distance still counts as one hop.
		if (move <= 0) {
			move = 1;
		}

		if (move >= MaxtimeIntervalId) {
			moveTime = MostFastTime;
		} else {
			float MaxTimeOffset = MostFastTime - MostSlowTime;
			// Falls linearly from 1.0 s. A move of 1 gives 1.0 - 0.1625 = 0.8375, a move of 3
			// gives 0.5125, and 4 or more use 0.35.
			moveTime = MostSlowTime + MaxTimeOffset / MaxtimeIntervalId * move;
		}

		return moveTime;
	}
}
