/*
 * Fills one mission row. The cleared mark and star show together when the mission is cleared, next
 * to a middle-size non-clickable reward thumbnail, the achievement text and a title-times-amount
 * caption.
 */
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class QuestMissionRowView : MonoBehaviour
{
	private const string IncentiveDetailFormat = "{0}×{1}";

	[SerializeField]
	private UISprite cleared;

	[SerializeField]
	private UISprite star;

	[SerializeField]
	private GameObject thumbContainer;

	[SerializeField]
	private int thumbDepth;

	[SerializeField]
	private UILabel achivement;

	[SerializeField]
	private UILabel incentiveDetail;


	public void Initialize(QuestMission mission)
	{
		InitView(mission);
	}

	private void InitView(QuestMission mission)
	{
		UpdateClearView(mission.cleared);

		LoadThumbnail(mission.Master.Content);

		achivement.text = mission.Master.Achievement;

		incentiveDetail.text = CreateIncentiveDetail(mission.Master.Content);
	}

	private void LoadThumbnail(IncentiveContent content)
	{
		var thumbnail =
			Unity.LoadThumbnail(content, ItemThumbnailBase.ThumbnailType.Middle, thumbContainer, thumbDepth);
		thumbnail.GetComponent<ButtonAction>().Enabled = false;
	}

	private void UpdateClearView(bool isCleared)
	{
		cleared.gameObject.SetActive(isCleared);
		star.gameObject.SetActive(isCleared);
	}

	private string CreateIncentiveDetail(IncentiveContent content)
	{
		// For example, a reward titled Potion with amount 3 is shown as Potion×3.
		return string.Format(IncentiveDetailFormat, content.Master.Title, content.ContentAmount);
	}
}
