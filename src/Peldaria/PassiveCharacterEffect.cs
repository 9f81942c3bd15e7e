/*
 * Passive character effect codes numbered 0 to 43 without gaps, with none as 0 and the default.
 */
namespace Peldaria
{
	public enum PassiveCharacterEffect
	{
		none = 0,
		/// <summary>
		/// Attack and defence each take four codes, 1 to 4 and 5 to 8, in the same up, fixed,
		/// upper, lower order.
		/// </summary>
		atk_up = 1,
		atk_up_fixed = 2,
		atk_up_upper = 3,
		atk_up_lower = 4,
		def_up = 5,
		def_up_fixed = 6,
		def_up_upper = 7,
		def_up_lower = 8,
		hp_up = 9,
		hp_up_fixed = 10,
		heal_powerup = 11,
		counter = 12,
		follow_attack = 13,
		/// <summary>
		/// Protection effects sit at 14 and 16 to 19, split by dec_freezetime at 15.
		/// </summary>
		protect_burn = 14,
		dec_freezetime = 15,
		protect_poison = 16,
		protect_seal = 17,
		protect_stun = 18,
		protect_freeze = 19,
		heal_status_effection = 20,
		hp_drain = 21,
		counter_poison = 22,
		counter_stun = 23,
		inc_optime = 24,
		throw_protection = 25,
		dec_skill_count = 26,
		chain_atk_rate = 27,
		chain_atk_offset = 28,
		chain_to_heal = 29,
		chat_cheer = 30,
		exp_up = 31,
		coin_up = 32,
		all_chain_atk_rate = 33,
		atk_down = 34,
		def_down = 35,
		hp_down = 36,
		purification = 37,
		skill_count_boost = 38,
		chain_boost = 39,
		/// <summary>
		/// Autoplay effects take 40 to 42.
		/// </summary>
		autoplay_heal_up_step = 40,
		autoplay_atk_magnify = 41,
		autoplay_atk_magnify_step = 42,
		atk_up_by_burn_panel = 43
	}
}
