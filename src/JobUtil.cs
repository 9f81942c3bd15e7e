using System;
using Peldaria;

/// <summary>
/// A job's level curve and parameters. The total experience to reach level L is
/// exp_coefficient x (L - 1)^2, capped at the job's max_exp, which is the total at the rarity's
/// max level. HP and attack grow in a straight line from the base value at level 1 to the max value
/// at the max level (CharacterParameterMaster).
/// </summary>
public static class JobUtil
{
	/// <summary>Total experience needed to reach level.</summary>
	public static int CalcTotalExp(Job job, int level)
	{
		if (level <= 1) {
			return 0;
		}
		int maxLevel = job.master.rarity_master.max_level;
		if (level >= maxLevel) {
			return job.master.max_exp;
		}
		long total = (long)job.master.rarity_master.exp_coefficient * (level - 1) * (level - 1);
		return (int)Math.Min(total, job.master.max_exp);
	}

	/// <summary>The level the job's experience reaches.</summary>
	public static int CalcLv(Job job)
	{
		int maxLevel = job.master.rarity_master.max_level;
		int level = 1;
		while (level < maxLevel && CalcTotalExp(job, level + 1) <= job.exp) {
			level++;
		}
		return level;
	}

	/// <summary>Experience still needed for the next level; 0 at the max level.</summary>
	public static int CalcExpOfUntilNextLv(Job job)
	{
		if (job.level >= job.master.rarity_master.max_level) {
			return 0;
		}
		return Math.Max(0, CalcTotalExp(job, job.level + 1) - job.exp);
	}

	/// <summary>How far the job is from its level to the next, 0 to 1; 1 at the max level.</summary>
	public static float CalcProgressOfUntilNextLevel(Job job)
	{
		if (job.level >= job.master.rarity_master.max_level) {
			return 1f;
		}
		int from = CalcTotalExp(job, job.level);
		int to = CalcTotalExp(job, job.level + 1);
		if (to <= from) {
			return 1f;
		}
		float progress = (float)(job.exp - from) / (to - from);
		return Math.Max(0f, Math.Min(1f, progress));
	}

	public static int CalcHp(Job job)
	{
		if (job.character_parameter == null) {
			return 0;
		}
		return Grow(job, job.character_parameter.hp_base, job.character_parameter.hp_max);
	}

	public static int CalcAtk(Job job)
	{
		if (job.character_parameter == null) {
			return 0;
		}
		return Grow(job, job.character_parameter.attack_base, job.character_parameter.attack_max);
	}

	private static int Grow(Job job, int baseValue, int maxValue)
	{
		int maxLevel = job.master.rarity_master.max_level;
		if (maxLevel <= 1 || job.level >= maxLevel) {
			return job.level >= maxLevel ? maxValue : baseValue;
		}
		return baseValue + (int)((long)(maxValue - baseValue) * (Math.Max(job.level, 1) - 1) / (maxLevel - 1));
	}
}
