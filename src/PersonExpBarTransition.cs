/*
 * Feeds the person level table to ExpBarTransition: levels are read from masters sorted by
 * required total experience, highest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;

public class PersonExpBarTransition : ExpBarTransition
{
	private List<PersonLevelMaster> levelMasters;

	public void InitTransition(int currentTotalExp, int gainExp, Action endEvent, Action<int> levelUpEvent,
		Action transitionEndEvent)
	{
		using (var connection = new PersonLevelMasterConnection())
		{
			// The table must be loaded before base.InitTransition, as the overrides below read it.
			levelMasters = connection.GetAll().OrderByDescending(master => master.level_exp).ToList();
		}
		base.InitTransition(currentTotalExp, gainExp, endEvent, levelUpEvent, transitionEndEvent);
	}

	protected override int GetLevel(int totalExp)
	{
		// With thresholds 0, 100 and 250, a total of 180 skips 250 and stops at 100, giving that
		// entry's level.
		return levelMasters.FirstOrDefault(master => master.level_exp <= totalExp).level;
	}

	protected override int GetTotalExp(int level)
	{
		return levelMasters.FirstOrDefault(master => master.level == level).level_exp;
	}

	protected override bool IsLevelMax(int level)
	{
		return level == levelMasters.Select(master => master.level).Max();
	}
}
