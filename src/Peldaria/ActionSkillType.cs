/*
 * Action skill type codes with explicit values from 1; no member uses 0 or 4.
 */
namespace Peldaria
{
	public enum ActionSkillType
	{
		attack = 1,
		attack_fixed = 2,
		effect_buf = 3,
		effect_debuf = 5,
		attack_throgh_protections = 6,
		heal_hp = 7,
		operationable_time = 8,
		panelchange = 9,
		panelchange_heart = 10,
		hp_regeneration = 11,
		percent_damage = 12,
		panelchange_almighty = 13
	}
}
