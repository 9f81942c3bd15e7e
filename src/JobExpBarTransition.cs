using System;
using Peldaria;

/// <summary>
/// The exp bar of a job: levels and their total exp come from the job's master (JobUtil); the bar
/// is capped at the job's max level.
/// </summary>
public class JobExpBarTransition : ExpBarTransition
{
	private Job job;

	/// <summary>Draws the bar at the job's exp; a later StartTransition adds gainExp. levelUpEvent runs
	/// at each level reached, endEvent and transitionEndEvent when the bar has stopped.</summary>
	public void InitTransition(Job job, int gainExp, Action endEvent = null, Action<int> levelUpEvent = null, Action transitionEndEvent = null)
	{
		this.job = job;
		Action onEnd = null;
		if (endEvent != null || transitionEndEvent != null)
		{
			onEnd = () =>
			{
				if (endEvent != null) endEvent();
				if (transitionEndEvent != null) transitionEndEvent();
			};
		}
		base.InitTransition(job.exp, gainExp, null, levelUpEvent, onEnd);
	}

	protected override int GetTotalExp(int level)
	{
		return JobUtil.CalcTotalExp(job, level);
	}

	protected override int GetLevel(int totalExp)
	{
		int maxLevel = job.master.rarity_master.max_level;
		int level = 1;
		while (level < maxLevel && JobUtil.CalcTotalExp(job, level + 1) <= totalExp)
		{
			level++;
		}
		return level;
	}

	protected override bool IsLevelMax(int level)
	{
		return level >= job.master.rarity_master.max_level;
	}
}
