/*
 * Action option codes with explicit values, so each number must stay as written.
 */
namespace Peldaria
{
	public enum ActionOption
	{
		none = 0,
		attack = 1,
		effect_attack_up = 3,
		effect_attack_down = 4,
		effect_defence_up = 5,
		effect_defence_down = 6,
		heal_hp = 7,
		operationable_time = 8,
		effect_my_attack_down = 9,
		effect_my_defence_down = 10,
		panel_effect_burn = 11,
		/// <summary>
		/// Values from 101 up form a second range; no member uses 2 or 105.
		/// </summary>
		knockback_damage = 101,
		stun = 102,
		poison = 103,
		drain = 104,
		protect_status_effection = 106,
		heal_status_effection = 107,
		seal = 108,
		change_attribute_efficient = 109,
		protect_parameter_effection = 110,
		percent_damage_base_now = 111,
		percent_damage_base_total = 112,
	}
}
