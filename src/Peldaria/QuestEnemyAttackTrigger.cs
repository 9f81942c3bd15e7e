/*
 * Enemy attack triggers 1 to 5, with always set apart at 99.
 */
namespace Peldaria
{
	public enum QuestEnemyAttackTrigger
	{
		in_hp_low = 1,
		at_hp_low = 2,
		at_death = 3,
		at_encounted = 4,
		preemptive = 5,
		always = 99
	}
}
