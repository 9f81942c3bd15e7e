/*
 * Fills one mission row with a cleared mark, a description, the point reward, and a progress label
 * and gauge.
 */
using Peldaria;
using UnityEngine;

public class MissionDetailItemView : MonoBehaviour
{
    [SerializeField] private UISprite clear;

    [SerializeField] private UILabel descriptionLabel;

    [SerializeField] private UILabel cpLabel;

    [SerializeField] private UILabel progressLabel;

    [SerializeField] private UISprite progressGauge;

    #region Function

    public void Initialize(MissionProgress mission)
    {
        // The cleared mark appears only when the status is rewarded.
        clear.gameObject.SetActive(mission.status == MissionProgressStatus.rewarded);

        // Only the part before the first underscore of complete_condition is inserted into the
        // description.
        var conditionValue = mission.MissionMaster.complete_condition.Split('_')[0];
        descriptionLabel.text = Localizer.Translate(mission.MissionMaster.description, conditionValue);
        cpLabel.text = mission.MissionMaster.mission_point.ToString();

        var progress = mission.value.current;
        var max = mission.value.total;
        // Example: current 7 of total 5 shows "5 / 5" and a full gauge; a total of 0 gives an
        // empty gauge instead of a division by zero.
        progress = Mathf.Min(progress, max);
        var value = max == 0 ? 0 : (float)progress / (float)max;
        progressLabel.text = string.Format("{0} / {1}", progress, max);
        // The gauge's fill is its x scale, from 0 to 1.
        progressGauge.transform.localScale = new Vector3(value, 1, 1);
    }

    #endregion
}
