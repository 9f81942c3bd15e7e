/*
 * Lights one star object for each cleared mission. On touch, it opens the mission detail popup
 * through the stacked popup manager, passing the incentive and mission list it was given and a
 * close callback that pops the stack.
 */
using System.Collections.Generic;
using Peldaria;
using UnityEngine;

namespace Jalvezo.Common
{
	public class QuestMissionIconView : MonoBehaviour
	{
		[SerializeField]
		private List<GameObject> starts;

		private IncentiveContent completeIncentive;

		private List<QuestMission> missions;

		public void Initialize(IncentiveContent completeIncentive, List<QuestMission> missions)
		{
			this.completeIncentive = completeIncentive;
			this.missions = missions;

			InitView(missions);
		}

		public void OnTouchup()
		{
			CustomStackPopupManager.Instance.Open(QuestMissionPopupView.PrefabPath)
				.GetComponent<QuestMissionPopupView>()
				.Initialize(completeIncentive, missions, OnClose);
		}

		private void InitView(List<QuestMission> missions)
		{
			// Stars are indexed by mission position, so starts must hold at least as many entries
			// as missions. Stars past the mission count keep their prefab state.
			for (var i = 0; i < missions.Count; i++)
			{
				starts[i].SetActive(missions[i].cleared);
			}
		}

		private void OnClose()
		{
			CustomStackPopupManager.Instance.Close();
		}
	}
}
