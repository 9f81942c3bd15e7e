/*
 * Shows the player's high score and the top three of a stage ranking response. When the results
 * hold exactly one entry, a no-friend mask and message appear instead. The caller's request
 * parameters are kept, so the world ranking button sends the same area, stage and difficulty and
 * opens the world ranking popup with the reply.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using System.Linq;
using UnityEngine;

public class QuestRankingPopupView : MonoBehaviour
{
	public const string PrefabPath = "Default/Prefabs/UI/Common/QuestRankingPopupView";

	[SerializeField]
	private UILabel myScore;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private UILabel noBuddyMessage;

	[SerializeField]
	private GameObject noBuddyMask;

	private Dictionary<string, object> RequestAreaData;


	public void Initialize(QuestStageRankingResponse ranking, Dictionary<string, object> areaData)
	{
		RequestAreaData = areaData;

		InitView(ranking);
	}

	public void OnCloseBtn()
	{
		CustomStackPopupManager.Instance.Close();
	}

	public void OnClickOpenWorldRankingButton()
	{
		RequestWorldRanking(RequestAreaData);
	}

	private void InitView(QuestStageRankingResponse ranking)
	{
		// The #0 format prints at least one digit and no fraction part, so a score of zero shows
		// as 0.
		myScore.text = string.Format("{0:#0}", ranking.my_highscore);

		noBuddyMessage.text = string.Empty;
		noBuddyMask.SetActive(false);

		// A single result is treated as the player alone, so the mask and message replace the
		// list. With zero results, the list is still built but stays empty.
		if (ranking.Results.Count == 1)
		{
			noBuddyMask.SetActive(true);
			noBuddyMessage.text = Localizer.Translate(DictionaryKeys.QuestPrior.NotQuestClearFriend);

			return;
		}
		CreateRankingRow(ranking.Results);
	}

	private void CreateRankingRow(List<QuestStageResult> results)
	{
		// Results are sorted by score descending, zero scores are dropped and the top three are
		// kept. For example, scores 500, 0, 300 and 800 give rank 1 = 800, rank 2 = 500 and rank 3
		// = 300. Equal scores still get consecutive ranks.
		var showRankingList = results.OrderByDescending((result) => { return result.Score; }).Where((result) => result.Score != 0).Take(3);
		var rank = 1;
		foreach (var result in showRankingList)
		{
			var rowView = QuestRankingRowView.Spawn();
			rowView.Initialize(result, rank++);

			grid.AddChild(rowView.transform);
			// World position and local scale are reset after parenting, and Reposition then lays
			// out all the rows.
			rowView.transform.position = Vector3.zero;
			rowView.transform.localScale = Vector3.one;
		}

		grid.Reposition();
	}

	private void RequestWorldRanking(Dictionary<string, object> param)
	{
		ApiRequest.Call<QuestStageWorldRankingResponse>(param, response =>
		{
			QuestStageWorldRankingResponse worldRankingResponse = new QuestStageWorldRankingResponse(response);
			CustomStackPopupManager.Instance.Open(QuestWorldRankingPopupView.PrefabPath).GetComponent<QuestWorldRankingPopupView>().Initialize(worldRankingResponse);
		});
	}
}
