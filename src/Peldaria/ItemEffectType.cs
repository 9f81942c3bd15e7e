/*
 * Item effect codes with gaps between groups; dummy is 0, the default value.
 */
namespace Peldaria
{
	public enum ItemEffectType
	{
		dummy = 0,
		powerup = 11,
		job_grade_up = 15,
		job_memory = 16,
		job_luck_up = 21,
		unlock_arousal_skill = 22,
		accessory = 30,
		sell_only = 40,
		exchange_ticket = 41,
		quest_ticket = 42,
		gacha_ticket = 43
	}
}
