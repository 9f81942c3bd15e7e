/*
 * Looks up a quest stage by area, stage id and difficulty, then shows only the icon that matches
 * its recommended job kind.
 */
using UnityEngine;
using Peldaria;

namespace Jalvezo.Common {

	public class StageRecommendTypeView: MonoBehaviour {

		[SerializeField] private GameObject attackerIcon;

		[SerializeField] private GameObject shooterIcon;

		[SerializeField] private GameObject wizardIcon;

		public void Initialize(int areaId, int stageId, DifficultyCode difficulty) {
			using (var connection = new QuestStageConstMasterConnection()) {
				var stageMaster = connection.GetByGeo(areaId, stageId, difficulty);
				InitView(stageMaster.recommended_job);
			}
		}

		/// <summary>
		/// A kind other than the three listed hides all icons.
		/// </summary>
		private void InitView(JobKind recommendType) {
			attackerIcon.gameObject.SetActive(recommendType == JobKind.attacker);
			shooterIcon.gameObject.SetActive(recommendType == JobKind.shooter);
			wizardIcon.gameObject.SetActive(recommendType == JobKind.wizard);
		}

	}

}
