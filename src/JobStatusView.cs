using Peldaria;
using UnityEngine;

/// <summary>
/// A job's numbers (level of max level, HP, attack, luck) and its exp gauge with the exp to the next
/// level; a job not yet had shows its numbers without the exp.
/// </summary>
public class JobStatusView : MonoBehaviour
{
	[SerializeField]
	protected UILabel currentLv;
	[SerializeField]
	protected UILabel maxLv;
	[SerializeField]
	protected UILabel currentHp;
	[SerializeField]
	protected UILabel currentAtk;
	[SerializeField]
	protected UILabel currentLuck;
	[SerializeField]
	protected UILabel nextExp;
	[SerializeField]
	protected JobExpBarTransition gauge;

	/// <summary>Shows the job: isNotHaving for a job not had yet, isShowLuck to write the luck,
	/// isUpdateGauge to redraw the gauge and the exp to the next level.</summary>
	public void Initialize(Job job, bool isNotHaving, bool isShowLuck, bool isUpdateGauge)
	{
		UpdateCurrentNumberView(job, isNotHaving, isShowLuck, isUpdateGauge);
	}

	protected void UpdateCurrentNumberView(Job job, bool isNotHaving, bool isShowLuck, bool isUpdateGauge)
	{
		currentLv.text = job.level.ToString();
		maxLv.text = job.master.rarity_master.max_level.ToString();
		currentHp.text = job.Hp.ToString();
		currentAtk.text = job.Atk.ToString();
		if (isShowLuck)
		{
			currentLuck.text = job.luck.ToString();
		}
		if (!isUpdateGauge)
		{
			return;
		}
		gauge.InitTransition(job, 0);
		gauge.gameObject.SetActive(!isNotHaving);
		nextExp.text = isNotHaving ? "-" : (job.is_levelmax ? "0" : gauge.ExpOfUntilNextLv.ToString());
	}
}
