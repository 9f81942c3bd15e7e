namespace Peldaria
{
	/// <summary>
	/// The passive effects a character's master bonus (mastered_passive_effect, keyed by the effect
	/// number) raises: attack and HP, numbered as their PassiveCharacterEffect (atk_up, hp_up), the
	/// effects a job master bonus gives (JobMasterBonus.RateType).
	/// </summary>
	public enum PassiveEffectType
	{
		bonus_up_power = PassiveCharacterEffect.atk_up,
		bonus_up_hp = PassiveCharacterEffect.hp_up,
	}
}
