/*
 * Quest mission codes 1 to 11 and 13; no member has the value 12.
 */
namespace Peldaria
{
	public enum QuestMissionCode
	{
		total_score = 1,
		total_turn = 2,
		boss_turn = 3,
		max_damage = 4,
		final_hp_persent = 5,
		not_damaged = 6,
		not_continued = 7,
		max_panels = 8,
		max_chains = 9,
		use_skills = 10,
		fever_count = 11,
		not_effected = 13
	}
}
