using UnityEngine;
using Peldaria;

/// <summary>
/// One mission on the result: what it asks for and its reward; its star and clear mark show at
/// once when it was cleared before, or when its clear effect plays.
/// </summary>
public class ResultRewardListItemController : MonoBehaviour
{
	[SerializeField]
	private UILabel achievementLabel;
	[SerializeField]
	private UILabel rewardLabel;
	[SerializeField]
	private GameObject star;
	[SerializeField]
	private GameObject clear;

	public void Init(IncentiveContent content, string achievement, bool isClear)
	{
		achievementLabel.text = achievement;
		rewardLabel.text = content != null ? content.Title + "×" + content.ContentAmount : string.Empty;
		star.SetActive(isClear);
		clear.SetActive(isClear);
	}

	public void ShowStar()
	{
		star.SetActive(true);
	}

	public void ShowClear()
	{
		clear.SetActive(true);
	}
}
