/*
 * Tutorial screen phases numbered 1 to 12, following declaration order with no gaps.
 */
namespace Peldaria
{
	public enum TutorialScreenPhase
	{
		quest_1_1 = 1,
		quest_result = 2,
		job_powerup = 3,
		job_evolution = 4,
		job_change = 5,
		tutorial_end = 6,
		rarity3_job_master = 7,
		rarity3_evolution = 8,
		rarity4_job_master = 9,
		rarity4_evolution = 10,
		rarity5_complete = 11,
		tutorial_gacha = 12
	}
}
