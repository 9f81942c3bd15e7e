using System;
using Peldaria;

/// <summary>
/// A job's exp bar on the result: levels follow the job's level curve (JobUtil), capped at its
/// rarity's max level.
/// </summary>
public class JobExpBarTransition : ExpBarTransition
{
	private Job job;

	/// <param name="endEvent">Called after each update of the bar.</param>
	/// <param name="transitionEndEvent">Called when the bar has finished.</param>
	public void InitTransition(Job job, int gainExp, Action endEvent = null, Action<int> levelUpEvent = null, Action transitionEndEvent = null)
	{
		this.job = job;
		base.InitTransition(job.exp, gainExp, endEvent, levelUpEvent, transitionEndEvent);
	}

	protected override int GetLevel(int totalExp)
	{
		int maxLevel = job.master.rarity_master.max_level;
		int level = 1;
		while (level < maxLevel && JobUtil.CalcTotalExp(job, level + 1) <= totalExp)
			level++;
		return level;
	}

	protected override int GetTotalExp(int level)
	{
		return JobUtil.CalcTotalExp(job, level);
	}

	protected override bool IsLevelMax(int level)
	{
		return job.master.rarity_master.max_level <= level;
	}
}
