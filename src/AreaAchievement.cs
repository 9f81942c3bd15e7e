/*
 * Shows one badge per difficulty for an area. A badge is on only when some progress entry of that
 * difficulty has all its missions cleared.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peldaria;
using Jalvezo.Utils;

public class AreaAchievement : MonoBehaviour
{
	[SerializeField] private GameObject normal;
	[SerializeField] private GameObject hard;
	[SerializeField] private GameObject veryHard;

	public void Init(List<QuestAreaProgress> areaProgressList)
	{
		// The query is deferred, so each Any below enumerates it again. An entry with 0 of 0
		// missions counts as cleared.
		var areaClearDifficultyList = areaProgressList.Where(progress => progress.cleared_mission_count == progress.total_mission_count).Select(progress => progress.difficulty);
		normal.SetActive(areaClearDifficultyList.Any(difficulty => difficulty == DifficultyCode.normal));
		hard.SetActive(areaClearDifficultyList.Any(difficulty => difficulty == DifficultyCode.hard));
		veryHard.SetActive(areaClearDifficultyList.Any(difficulty => difficulty == DifficultyCode.veryhard));
	}
}
