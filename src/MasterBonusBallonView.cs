/*
 * Shows a max-level job's master bonus as a balloon with an HP or attack icon and a "+"
 * percentage, tinted pink for HP or soft aqua for attack. For any other job the balloon is hidden.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class MasterBonusBallonView : MonoBehaviour
{
	[SerializeField]
	private UISprite hpIcon;

	[SerializeField]
	private UISprite atkIcon;

	[SerializeField]
	private UILabel rate;

	private const string RateFormat = "+{0}%";

	public void Initalize(Job job)
	{
		UpdateView(job);
	}

	private void UpdateView(Job job)
	{
		gameObject.SetActive(job.is_levelmax);
		if (!job.is_levelmax)
		{
			return;
		}

		var masterBonus = job.master.master_bonus;
		hpIcon.gameObject.SetActive(masterBonus.RateType == JobMasterBonus.EffectRateType.Hp);
		atkIcon.gameObject.SetActive(masterBonus.RateType == JobMasterBonus.EffectRateType.Atk);
		// For example, a value of 10 shows "+10%".
		rate.text = string.Format(RateFormat, masterBonus.passive_effect_value);
		switch (masterBonus.RateType)
		{
			case JobMasterBonus.EffectRateType.Hp:
				rate.color = Jalvezo.Common.Colors.Base.Pink;
				break;
			case JobMasterBonus.EffectRateType.Atk:
				rate.color = Jalvezo.Common.Colors.Base.SoftAqua;
				break;
		}
	}
}
