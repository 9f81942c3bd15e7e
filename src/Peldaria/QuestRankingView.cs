/*
 * Keeps the stage identity given by Initialize and disables its button for multi-only stages. On
 * touch, it requests that stage's ranking and opens the ranking popup with the response. The same
 * request parameters are passed along so the popup can send them again for the world ranking.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

namespace Peldaria
{
	public class QuestRankingView : MonoBehaviour
	{
		private QuestStageRankingResponse ranking;

		[SerializeField]
		private ButtonAction rankingButton;

		private int areaId;

		private int stageId;

		private DifficultyCode difficulty;

		public void Initialize(int areaId, int stageId, DifficultyCode difficulty, bool isMulti)
		{
			this.areaId = areaId;
			this.stageId = stageId;
			this.difficulty = difficulty;
			this.rankingButton.Enabled = !isMulti;
		}

		public void OnTouchUp()
		{
			RequestRanking(areaId, stageId, difficulty);
		}

		private void RequestRanking(int areaId, int stageId, DifficultyCode difficulty)
		{
			var param = new Dictionary<string, object>
			{
				{"area_id", areaId},
				{"stage_id", stageId},
				{"difficulty", difficulty}
			};

			ApiRequest.Call<QuestStageRankingResponse>(param, response =>
			{
				QuestStageRankingResponse rankingResponse = new QuestStageRankingResponse(response);
				ranking = rankingResponse;
				CustomStackPopupManager.Instance.Open(QuestRankingPopupView.PrefabPath).GetComponent<QuestRankingPopupView>().Initialize(ranking, param);
			});
		}
	}
}
