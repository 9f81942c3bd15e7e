using System.Collections.Generic;
using UnityEngine;
using Peldaria;

/// <summary>
/// The result's score step: this play's score with its parts, the stage's high score before it
/// (a new record marked), and how many friends' high scores it beats. Ends on a tap or after a
/// while.
/// </summary>
public class ResultScoreController : QuestResultBaseController
{
	private static readonly float ShowTime = 2f;

	[SerializeField]
	private UILabel totalScoreLabel;
	[SerializeField]
	private UILabel clearTurnScoreLabel;
	[SerializeField]
	private UILabel maxPanelsScoreLabel;
	[SerializeField]
	private UILabel maxChainsScoreLabel;
	[SerializeField]
	private UILabel maxDamageScoreLabel;
	[SerializeField]
	private UILabel continueScoreLabel;
	[SerializeField]
	private UILabel highScoreLabel;
	[SerializeField]
	private GameObject newRecord;
	[SerializeField]
	private UILabel friendRankLabel;

	private int lastHighScore;
	private List<FriendQuestStageResult> friendResults;
	private float elapsed;

	public void Init(int lastHighScore, List<FriendQuestStageResult> friendResults)
	{
		this.lastHighScore = lastHighScore;
		this.friendResults = friendResults;
	}

	protected override void StartUpdate()
	{
		var score = QuestScoreManager.Instance;
		int total = score.TotalScore;
		totalScoreLabel.text = total.ToString();
		clearTurnScoreLabel.text = score.ScoreClearTurn.ToString();
		maxPanelsScoreLabel.text = score.ScoreMaxPanels.ToString();
		maxChainsScoreLabel.text = score.ScoreMaxChains.ToString();
		maxDamageScoreLabel.text = score.ScoreMaxDamage.ToString();
		continueScoreLabel.text = score.ScoreContinue.ToString();
		highScoreLabel.text = Mathf.Max(total, lastHighScore).ToString();
		newRecord.SetActive(lastHighScore < total);

		// Rank among the friends' high scores and this one: 1 when none is higher.
		int rank = 1;
		if (friendResults != null)
		{
			foreach (var friend in friendResults)
			{
				if (total < friend.highscore)
					rank++;
			}
		}
		friendRankLabel.gameObject.SetActive(friendResults != null && 0 < friendResults.Count);
		friendRankLabel.text = rank.ToString();
		elapsed = 0f;
	}

	protected override void OnUpdate()
	{
		elapsed += Time.deltaTime;
		if (isTouch || ShowTime <= elapsed)
		{
			End();
		}
	}

	protected override void SetEndStatus()
	{
		sceneController.State = QuestResultSceneController.ResultState.ScoreEnd;
	}
}
