using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peldaria;

/// <summary>
/// The quest map's difficulty switch: a button for each difficulty of the area that is open,
/// the current one marked; choosing another reopens the map in that difficulty.
/// </summary>
public class DifficultyController : MonoBehaviour
{
	[SerializeField]
	private GameObject normalButton;
	[SerializeField]
	private GameObject hardButton;
	[SerializeField]
	private GameObject veryHardButton;

	[SerializeField]
	private GameObject normalSelected;
	[SerializeField]
	private GameObject hardSelected;
	[SerializeField]
	private GameObject veryHardSelected;

	private List<QuestAreaProgress> progresses = new List<QuestAreaProgress>();

	public void Init(List<QuestAreaProgress> progresses)
	{
		this.progresses = progresses ?? new List<QuestAreaProgress>();
		var current = CurrentQuest.Instance.Difficulty;
		normalButton.SetActive(IsOpen(DifficultyCode.normal));
		hardButton.SetActive(IsOpen(DifficultyCode.hard));
		veryHardButton.SetActive(IsOpen(DifficultyCode.veryhard));
		normalSelected.SetActive(current == DifficultyCode.normal);
		hardSelected.SetActive(current == DifficultyCode.hard);
		veryHardSelected.SetActive(current == DifficultyCode.veryhard);
	}

	public void OnClickNormal() { Select(DifficultyCode.normal); }

	public void OnClickHard() { Select(DifficultyCode.hard); }

	public void OnClickVeryHard() { Select(DifficultyCode.veryhard); }

	private bool IsOpen(DifficultyCode difficulty)
	{
		int areaId = CurrentQuest.Instance.AreaId;
		return difficulty == DifficultyCode.normal
			|| progresses.Any(p => p.difficulty == difficulty && p.area_id == areaId);
	}

	private void Select(DifficultyCode difficulty)
	{
		var current = CurrentQuest.Instance;
		if (current.Difficulty == difficulty || !IsOpen(difficulty))
			return;
		// The map opens at the furthest stage open in that difficulty, as the world map's area does.
		current.Update(current.AreaId, Jalvezo.Common.User.Instance.QuestStatusService.GetUnlockQuestStages(current.AreaId, difficulty).Max(), difficulty);
		SceneManager.GotoScene(SceneName.QuestMap);
	}
}
