/*
 * Shows the summed master bonus HP and attack percentages of the character's jobs in the footer,
 * and handles the back button. Initialize keeps chara.jobs and binds to the tree's selected job.
 * Each selection replaces the matching entry in that list and recomputes both totals, so a job
 * that became max level shows up in the totals once it is selected again.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JobTreeFooterView : MonoBehaviour
{
	[SerializeField]
	private UILabel masterBonusHpRate;

	[SerializeField]
	private UILabel masterBonusAtkRate;

	private List<Job> jobs;

	private const string BonusRateFormat = "{0}%";

	public void Initialize(PersonCharacter chara, JobTreeViewModel treeVM)
	{
		jobs = chara.jobs;

		treeVM.SelectJob.Bind(OnUpdatedSelectJob);
	}

	public void OnBackBtn()
	{
		SceneManager.GotoSceneAsync(SceneName.CharacterList);
	}

	private void OnUpdatedSelectJob(object sender, PropertyChangedEventArgs<Job> e)
	{
		// Matches by master id rather than by reference, so a Job instance other than the stored
		// one still replaces the entry with that id.
		var idx = jobs.FindIndex(job => job.master.id == e.NewValue.master.id);
		jobs[idx] = e.NewValue;
		UpdateMasterBonusView();
	}

	private void UpdateMasterBonusView()
	{
		// Only max-level jobs count. For example, two maxed HP jobs with values 5 and 10 show
		// "15%", while a HP job below max level adds nothing.
		var hpRate = jobs
			.Where(job => job.is_levelmax && job.master.master_bonus.RateType == JobMasterBonus.EffectRateType.Hp)
			.Select(job => job.master.master_bonus.passive_effect_value)
			.Sum();
		var atkRate = jobs
		    .Where(job => job.is_levelmax && job.master.master_bonus.RateType == JobMasterBonus.EffectRateType.Atk)
			.Select(job => job.master.master_bonus.passive_effect_value)
			.Sum();
		
		masterBonusHpRate.text = string.Format(BonusRateFormat, hpRate);
		masterBonusAtkRate.text = string.Format(BonusRateFormat, atkRate);
	}
}
