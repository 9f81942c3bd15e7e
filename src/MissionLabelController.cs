/*
 * Fills three fixed slots by index, so mission i sets label i and mark i; a slot without a mission
 * is blanked and its mark hidden, clearing anything an earlier Init left.
 */
using System.Collections.Generic;
using UnityEngine;
using Peldaria;

/// <summary>
/// A stage's three missions: what each asks for, and a mark on those already cleared.
/// </summary>
public class MissionLabelController : MonoBehaviour
{
	[SerializeField]
	private UILabel missionLabel1;
	[SerializeField]
	private UILabel missionLabel2;
	[SerializeField]
	private UILabel missionLabel3;

	[SerializeField]
	private GameObject clearMark1;
	[SerializeField]
	private GameObject clearMark2;
	[SerializeField]
	private GameObject clearMark3;

	public void Init(List<QuestMission> missions)
	{
		var labels = new UILabel[] { missionLabel1, missionLabel2, missionLabel3 };
		var marks = new GameObject[] { clearMark1, clearMark2, clearMark3 };
		for (int i = 0; i < labels.Length; i++)
		{
			// A null list, a null entry or a two-mission list leaves slot three blank; missions
			// past the third are not shown.
			bool exists = missions != null && i < missions.Count && missions[i] != null;
			labels[i].text = exists && missions[i].Master != null ? missions[i].Master.Achievement : string.Empty;
			marks[i].SetActive(exists && missions[i].cleared);
		}
	}
}
