/*
 * Mission type codes with explicit, non-contiguous values, so each number must stay as written.
 */
namespace Peldaria
{
	public enum MissionType
	{
		create_party = 2,
		powerup = 3,
		evolve = 4,
		clear_panel = 5,
		use_skill = 6,
		make_friend = 7,
		clear_all_daily_missions = 12,
		compose_accessory = 19,
		chain = 21,
		play_multi_game = 22,
		clear_stage_repeatedly = 23,
		send_cp_to_friends = 24,
		raise_player_rank = 25,
		get_coins = 28,
		do_fever = 29,
		get_master_bonus = 30,
		raise_luck = 32,
		raise_luck_maximum = 33,
		/// <summary>
		/// Stage clear types run 34 to 37, then start and job-count missions run 38 to 40.
		/// </summary>
		clear_normal_stage = 34,
		clear_hard_stage = 35,
		clear_veryhard_stage = 36,
		clear_special_stage = 37,
		start_quest = 38,
		add_4jobs = 39,
		add_5jobs = 40
	}
}
