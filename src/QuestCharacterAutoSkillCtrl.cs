/*
 * Turns passive effects into stat values for a quest party: it gathers each member's auto skill,
 * the main effects of its accessory and the accessory's slot effects, plus quest boosts. It then
 * registers them in the targets' PassiveEffectManager and reads the totals back into per-unit
 * fields and into shared managers. Effects flow from InvokeAutoSkill through SetAutoSkillStatus,
 * which picks targets with GetPassiveEffectTarget, into the SetAutoSkill overloads. The IQuestUnit
 * overload always passes on to the IUnit overload. ReflectionAccessoryEffect is a narrower path
 * for one unit's accessory. Totals are added onto the shared managers, so repeated calls
 * accumulate unless those managers are reset in between.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalvezo;
using Jalvezo.Common;
using Jalvezo.Quest;
using Peldaria;

/// <summary>
/// Lazily created shared controller; it keeps no state of its own, and all results are written into
/// unit data and the quest manager singletons.
/// </summary>
public class QuestCharacterAutoSkillCtrl {

	private static QuestCharacterAutoSkillCtrl instance;

	public QuestCharacterAutoSkillCtrl() {
	}

	/// <summary>
	/// Creates the instance on first access with no locking; the public constructor still allows
	/// separate instances.
	/// </summary>
	public static QuestCharacterAutoSkillCtrl Instance {
		get {
			if(instance == null) {
				instance = new QuestCharacterAutoSkillCtrl();
			}
			return instance;
		}
	}

	/// <summary>
	/// クエストでのパッシブルスキル処理呼び出し
	/// </summary>
	public void InvokeAutoSkill(List<QuestCharacterUnit> party, List<QuestBoost> boosts, PhotonPlayer[] turnOwnerList = null) {
		// First pass only registers effects. Totals are read in a second pass because a full or
		// same_type effect from a later unit can still land on an earlier one.
		foreach(QuestCharacterUnit unit in party) {
			if(unit.Data.IsEnableAutoSkill) {
				AutoSkillMaster master = unit.Data.AutoSkill;
				SetAutoSkillStatus(unit, party, master.EffectMaster, master.effect_value1, master.effect_value2);
			}

			if(unit.Data.Accessory != null) {
				AccessoryMaster master = unit.Data.Accessory.MasterData;
				// The accessory's first effect is used without a null check, so it must exist; the
				// second effect is optional and checked below.
				SetAutoSkillStatus(unit, party, master.EffectMaster, master.effect1_value1, master.effect1_value2);
				if(master.EffectMaster2 != null) {
					SetAutoSkillStatus(unit, party, master.EffectMaster2, master.effect2_value1, master.effect2_value2);
				}
				foreach(AccessoryEffect effect in unit.Data.Accessory.slot_effects) {
					SetAutoSkillStatus(unit, party, effect.PassiveEffect, effect.value1, effect.value2);
				}
			}
		}

		// Boosts are registered after all unit effects and before any totals are read, so they
		// count in the same calculation.
		SetBoostStatus(boosts, party);

		//各キャラの補正値をここで反映させて計算を行う
		int turnOwnerIndex = 0;
		// turnOwnerIndex walks in step with party, so a non-null turnOwnerList needs at least as
		// many entries as party. autoAttackMagnifyBuffHelper keeps the largest qualifying
		// AutoPlayAttackMagnify.
		int autoAttackMagnifyBuffHelper = 0;
		foreach(QuestCharacterUnit unit in party) {
			// Percent totals are divided by 100, so a summed Hp value of 15 becomes an HpRate of
			// 0.15; the fixed-value totals are stored as-is.
			unit.Data.HpRate = unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.Hp) / 100f;
			unit.Data.AttackFixedValue = unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.AttackFixed);
			unit.Data.DefenseFixedValue = unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.DefenseFixed);
			unit.Data.HpFixedValue = unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.HpFixed);
			unit.Data.FreezeRegistTime = unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.Freeze) / 100f;
			unit.Data.SkillCountBoost = unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.SkillCountBoost);
			unit.Data.HealFixedValue = unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.HealUp);
			// Any positive total turns the status on; zero or negative leaves it off.
			unit.Data.IsThrowProtectionStatus = 0 < unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.ThrowProtectionStatus) ? true : false;
			unit.Data.AttackUpByBurnPanel = unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.AttackUpByBurnPanel) / 100f;

			// These four shared values are summed over every unit, so each member's contribution
			// adds to the party-wide total.
			QuestTimeManager.Instance.AutoAddTimeStatus.value += unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.OperationTime) / 100f;
			QuestChainManager.Instance.BoostRate += unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.ChainBoost) / 100f;
			QuestDamageManager.Instance.AutoPlayAttackMagnifyBuff += unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.AutoPlayAttackMagnifyStep);
			QuestDamageManager.Instance.AutoPlayHealBuff += unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.AutoPlayHealUpStep) / 100f;
			// && binds tighter than ||, so the unit qualifies when no list is given, or when its
			// entry is non-null and belongs to the local player.
			if(turnOwnerList == null || turnOwnerList[turnOwnerIndex] != null && turnOwnerList[turnOwnerIndex].ID == PhotonService.Instance.Myself.ID) {
				int autoPlayAttackBuff = unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.AutoPlayAttackMagnify);
				// Only the maximum is kept: with qualifying values 20, 35 and 10 the helper ends
				// at 35, and that is added once after the loop, unlike the Step variant, which is
				// summed.
				if(autoAttackMagnifyBuffHelper < autoPlayAttackBuff) {
					autoAttackMagnifyBuffHelper = autoPlayAttackBuff;
				}
			}
			turnOwnerIndex++;
		}
		QuestDamageManager.Instance.AutoPlayAttackMagnifyBuff += autoAttackMagnifyBuffHelper;
	}

	/// <summary>
	/// アクセサリ反映処理
	/// </summary>
	/// <param name="unit">ユニット.</param>
	public void ReflectionAccessoryEffect(IUnit unit) {
		// Units whose data is not QuestCharacterData are skipped with no change.
		QuestCharacterData data = unit.UnitData as QuestCharacterData;
		if(data == null) {
			return;
		}

		if(data.Accessory != null) {
			AccessoryMaster master = data.Accessory.MasterData;
			// u is declared as IUnit whichever branch assigns it, so the call below binds at
			// compile time to the IUnit overload. Only atk_up, atk_up_fixed, hp_up, hp_up_fixed,
			// atk_down and hp_down take effect on this path.
			IUnit u = unit as IQuestUnit;
			if(!(unit is IQuestUnit)) {
				u = unit;
			}
			SetAutoSkill(u, master.EffectMaster.effect_type, master.effect1_value1, master.effect1_value2);
			if(master.EffectMaster2 != null) {
				IUnit u2 = unit as IQuestUnit;
				if(!(unit is IQuestUnit)) {
					u2 = unit;
				}
				SetAutoSkill(u2, master.EffectMaster2.effect_type, master.effect2_value1, master.effect2_value2);
			}
			foreach(AccessoryEffect effect in data.Accessory.slot_effects) {
				IUnit u3 = unit as IQuestUnit;
				if(!(unit is IQuestUnit)) {
					u3 = unit;
				}
				SetAutoSkill(u3, effect.PassiveEffect.effect_type, effect.value1, effect.value2);
			}
		}

		//各キャラの補正値をここで反映させて計算を行う
		data.HpRate = data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.Hp) / 100f;
		// Runs even without an accessory, recomputing from effects already registered. Only HP
		// rate, fixed attack and fixed HP are refreshed here, followed by the manager's attack
		// rate.
		data.AttackFixedValue = data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.AttackFixed);
		data.HpFixedValue = data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.HpFixed);
		data.PassiveEffectManager.CalculateAttackRate();
	}

	/// <summary>
	/// Resolves who receives an effect. one gives just the unit. full gives the whole party, so an
	/// empty party gives an empty list. same_type gives members with the same job kind, the unit
	/// itself included. Any other target falls back to the unit alone.
	/// </summary>
	public static List<QuestCharacterUnit> GetPassiveEffectTarget(QuestCharacterUnit unit, List<QuestCharacterUnit> party, PassiveEffectMaster master) {
		List<QuestCharacterUnit> targets = new List<QuestCharacterUnit>();
		switch(master.effect_target) {
			case Targetting.one:
				targets.Add(unit);
				break;
			case Targetting.full:
				targets.AddRange(party);
				break;
			case Targetting.same_type:
				foreach(QuestCharacterUnit other in party) {
					if(other.Data.Job.master.kind == unit.Data.Job.master.kind) {
						targets.Add(other);
					}
				}
				break;
			default:
				targets.Add(unit);
				break;
		}

		return targets;
	}

	/// <summary>
	/// Casts each QuestCharacterUnit to IQuestUnit so the quest-specific overload runs; a unit not
	/// implementing IQuestUnit would throw InvalidCastException.
	/// </summary>
	protected virtual void SetAutoSkill(List<QuestCharacterUnit> targets, PassiveCharacterEffect type, int value1, int value2) {
		foreach(QuestCharacterUnit unit in targets) {
			SetAutoSkill((IQuestUnit)unit, type, value1, value2);
		}
	}

	/// <summary>
	/// Handles effect types that only apply in quests. follow_attack, exp_up and coin_up register
	/// nothing here. Types matched by neither switch are ignored.
	/// </summary>
	protected void SetAutoSkill(IQuestUnit unit, PassiveCharacterEffect type, int value1, int value2) {
		switch(type) {
			case PassiveCharacterEffect.follow_attack:
			case PassiveCharacterEffect.exp_up:
			case PassiveCharacterEffect.coin_up:
				break;
			case PassiveCharacterEffect.atk_up_upper:
				// The HP-conditioned buffs receive the unit itself, unlike the plain
				// PassiveEffectBuff, which takes only the two values.
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Attack, new PassiveEffectHpUpperBuff(value1, value2, unit));
				break;
			case PassiveCharacterEffect.atk_up_lower:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Attack, new PassiveEffectHpLowerBuff(value1, value2, unit));
				break;
			case PassiveCharacterEffect.def_up_upper:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Defense, new PassiveEffectHpUpperBuff(value1, value2, unit));
				break;
			case PassiveCharacterEffect.def_up_lower:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Defense, new PassiveEffectHpLowerBuff(value1, value2, unit));
				break;
			case PassiveCharacterEffect.def_up:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Defense, new PassiveEffectBuff(value1, value2));
				break;
			case PassiveCharacterEffect.def_up_fixed:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.DefenseFixed));
				break;
			case PassiveCharacterEffect.heal_powerup:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.HealUp));
				break;
			case PassiveCharacterEffect.protect_burn:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.Burn));
				break;
			case PassiveCharacterEffect.dec_freezetime:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.Freeze));
				break;
			case PassiveCharacterEffect.protect_freeze:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.Freeze));
				break;
			case PassiveCharacterEffect.protect_poison:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.Poison));
				break;
			case PassiveCharacterEffect.protect_seal:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.Seal));
				break;
			case PassiveCharacterEffect.protect_stun:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.Stun));
				break;
			case PassiveCharacterEffect.hp_drain:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.Drain));
				break;
			case PassiveCharacterEffect.heal_status_effection:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.HealAbnormal));
				break;
			case PassiveCharacterEffect.counter_poison:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.CounterPoison));
				break;
			case PassiveCharacterEffect.counter_stun:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.CounterStun));
				break;
			case PassiveCharacterEffect.counter:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.CounterAttack));
				break;
			case PassiveCharacterEffect.inc_optime:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.OperationTime));
				break;
			case PassiveCharacterEffect.throw_protection:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.ThrowProtectionStatus));
				break;
			case PassiveCharacterEffect.dec_skill_count:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.SkillCountBoost));
				break;
			case PassiveCharacterEffect.def_down:
				// Downward effects reuse the buff with value1 negated: a def_down of 20 registers
				// a defense buff of -20.
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Defense, new PassiveEffectBuff(value1 * -1, value2));
				break;
			case PassiveCharacterEffect.purification:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Probability, new PassiveEffectProbability(value1, value2, QuestProbabiliityType.Dark));
				break;
			case PassiveCharacterEffect.skill_count_boost:
				// skill_count_boost feeds SkillFirstCountBoost, while dec_skill_count feeds
				// SkillCountBoost; only the latter is copied into unit data by InvokeAutoSkill.
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.SkillFirstCountBoost));
				break;
			case PassiveCharacterEffect.chain_boost:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.ChainBoost));
				break;
			case PassiveCharacterEffect.autoplay_atk_magnify:
				// Unlike its neighbours this goes through AddLargerValue1 rather than Add.
				unit.UnitData.PassiveEffectManager.AddLargerValue1(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.AutoPlayAttackMagnify));
				break;
			case PassiveCharacterEffect.autoplay_atk_magnify_step:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.AutoPlayAttackMagnifyStep));
				break;
			case PassiveCharacterEffect.autoplay_heal_up_step:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.AutoPlayHealUpStep));
				break;
			case PassiveCharacterEffect.atk_up_by_burn_panel:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.AttackUpByBurnPanel));
				break;

		}
		// Runs after every case, including the no-op ones, so the attack and HP types shared with
		// non-quest units are handled in one place.
		SetAutoSkill(unit as IUnit, type, value1, value2);
	}

	/// <summary>
	/// Covers the effect types that work on any IUnit. It is the only overload reached from
	/// ReflectionAccessoryEffect.
	/// </summary>
	protected void SetAutoSkill(IUnit unit, PassiveCharacterEffect type, int value1, int value2) {
		switch(type) {
			case PassiveCharacterEffect.atk_up:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Attack, new PassiveEffectBuff(value1, value2));
				break;
			case PassiveCharacterEffect.atk_up_fixed:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.AttackFixed));
				break;
			case PassiveCharacterEffect.hp_up:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.Hp));
				break;
			case PassiveCharacterEffect.hp_up_fixed:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.HpFixed));
				break;
			case PassiveCharacterEffect.atk_down:
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Attack, new PassiveEffectBuff(value1 * -1, value2));
				break;
			case PassiveCharacterEffect.hp_down:
				// hp_down registers a negated Hp percent, so it lowers the HpRate total computed
				// from the same effect type as hp_up.
				unit.UnitData.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1 * -1, value2, QuestValueAddEffectType.Hp));
				break;
		}
	}

	/// <summary>
	/// Joins targeting and registration: the effect's own target rule decides which party members
	/// receive value1 and value2.
	/// </summary>
	private void SetAutoSkillStatus(QuestCharacterUnit unit, List<QuestCharacterUnit> party, PassiveEffectMaster effect, int value1, int value2) {
		List<QuestCharacterUnit> targets = GetPassiveEffectTarget(unit, party, effect);
		SetAutoSkill(targets, effect.effect_type, value1, value2);
	}

	/// <summary>
	/// skill_count_boost and hp_up boosts go to every party member with value2 set to 0.
	/// chain_boost and inc_optime go only to the first member, because their totals feed shared
	/// managers summed across the party and a single registration counts the boost once. Other
	/// boost types are ignored.
	/// </summary>
	private void SetBoostStatus(List<QuestBoost> boosts, List<QuestCharacterUnit> party) {
		foreach(QuestBoost boost in boosts) {
			switch(boost.boost_type) {
				case PassiveCharacterEffect.skill_count_boost:
				case PassiveCharacterEffect.hp_up:
					SetAutoSkill(party, boost.boost_type, boost.boost_value, 0);
					break;
				case PassiveCharacterEffect.chain_boost:
				case PassiveCharacterEffect.inc_optime:
					// party[0] requires a non-empty party when such a boost is present.
					SetAutoSkill((IQuestUnit)party[0], boost.boost_type, boost.boost_value, 0);
					break;
			}
		}
	}
}
