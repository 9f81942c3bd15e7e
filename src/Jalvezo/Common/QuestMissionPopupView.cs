/*
 * Fills the mission detail popup and delegates closing to the callback supplied by the opener. It
 * re-initializes the embedded mission icon view with the same data, loads a large thumbnail of the
 * completion reward, and shows the reward's title and amount. It then initializes one row view per
 * mission.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Utils;
using UnityEngine;

namespace Jalvezo.Common
{
	public class QuestMissionPopupView : MonoBehaviour
	{
		public const string PrefabPath = "Default/Prefabs/UI/Common/QuestMissionPopupView";

		[SerializeField]
		private UIWidget thumbContainer;

		[SerializeField]
		private QuestMissionIconView iconView;

		[SerializeField]
		private UILabel completeIncentiveName;

		[SerializeField]
		private UILabel amount;

		[SerializeField]
		private List<QuestMissionRowView> rowViews;

		[SerializeField]
		private UIGrid grid;

		private System.Action close;

		public void Initialize(IncentiveContent completeIncentive, List<QuestMission> missions, System.Action close)
		{
			this.close = close;

			InitView(completeIncentive, missions);
		}


		public void OnCloseBtn()
		{
			close();
		}

		private void InitView(IncentiveContent completeIncentive, List<QuestMission> missions)
		{
			iconView.Initialize(completeIncentive, missions);

			CreateThumbnail(completeIncentive);

			completeIncentiveName.text = completeIncentive.Master.Title;
			amount.text = completeIncentive.ContentAmount.ToString();

			InitMissionRowViews(missions);
		}

		private void CreateThumbnail(IncentiveContent incentive)
		{
			var thumbnail =
				Unity.LoadThumbnail(incentive, ItemThumbnailBase.ThumbnailType.Large, thumbContainer.gameObject,
					thumbContainer.depth);
			// The reward thumbnail is display-only here, so its button behaviour is switched off.
			thumbnail.GetComponent<ButtonAction>().Enabled = false;
		}

		private void InitMissionRowViews(List<QuestMission> missions)
		{
			// The loop runs over rowViews, not missions, so missions needs at least as many
			// entries as there are row views.
			for (var i = 0; i < rowViews.Count; i++)
			{
				rowViews[i].Initialize(missions[i]);
			}
		}
	}
}
