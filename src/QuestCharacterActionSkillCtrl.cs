/*
 * Acts as a lazily created shared factory that turns a character's action skill and option data
 * into action and option objects. Init must supply the unit and panel controllers before any call
 * reaches a case that uses them: hp_regeneration, full or same_type targeting, and the panel burn
 * or almighty change types. CreateAction dispatches on skill type and targeting and returns null
 * for unhandled types. CreateOption first resolves targets through GetTarget and GetCharacter
 * (allied characters, living enemies from the given list, or the acting unit itself), then picks
 * the option class by type and falls back to ActionOptionBase. Release clears the instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestCharacterActionSkillCtrl
{
    /// <summary>
    /// 単一性のクラス
    /// </summary>
    private static QuestCharacterActionSkillCtrl instance;
    public static QuestCharacterActionSkillCtrl Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new QuestCharacterActionSkillCtrl();
            }
            return instance;
        }
    }

    /// <summary>
    /// キャラクターのコントローラ
    /// </summary>
    private QuestUnitCtrl unitCtrl;

    /// <summary>
    /// パネルのコントローラ
    /// </summary>
    private QuestPanelCtrl panelCtrl;

    /// <summary>
    /// Only references are kept. CharacterUnits is read from unitCtrl at each later call, so
    /// targeting sees the party as it is then, not as it was at Init.
    /// </summary>
    public void Init(QuestUnitCtrl unitCtrl, QuestPanelCtrl panelCtrl)
    {
        this.unitCtrl = unitCtrl;
        this.panelCtrl = panelCtrl;
    }

    public static void Release()
    {
        instance = null;
    }

    /// <summary>
    /// Attack-family skills use the single-target action only when skill_target is one; every other
    /// targeting, including full, gets the multiple-target action. The enemy list is passed through
    /// unfiltered.
    /// </summary>
    public CharacterActionBase CreateAction(QuestCharacterUnit unit, List<QuestEnemyUnit> target)
    {
        switch (unit.Data.ActionSkill.skill_type)
        {
            case Peldaria.ActionSkillType.attack:
            case Peldaria.ActionSkillType.attack_fixed:
            case Peldaria.ActionSkillType.attack_throgh_protections:
            case Peldaria.ActionSkillType.percent_damage:
                {
                    if (unit.Data.ActionSkill.skill_target == Peldaria.Targetting.one)
                    {
                        return new ActionSkillSingleAttack(unit, target);
                    }

                    return new ActionSkillMultipleAttack(unit, target);
                }
            case Peldaria.ActionSkillType.effect_buf:
                {
                    return new ActionSkillBuff(unit);
                }
            case Peldaria.ActionSkillType.heal_hp:
                {
                    return new ActionSkillHeal(unit);
                }
            case Peldaria.ActionSkillType.effect_debuf:
                {
                    return new ActionSkillDebuff(unit);
                }
            case Peldaria.ActionSkillType.operationable_time:
                {
                    return new ActionSkillOperationTime(unit);
                }
            case Peldaria.ActionSkillType.panelchange:
                {
                    return new ActionSkillPanelChange(unit);
                }
            case Peldaria.ActionSkillType.panelchange_heart:
                {
                    return new ActionSkillPanelChangeHeal(unit);
                }
            case Peldaria.ActionSkillType.panelchange_almighty:
                {
                    return new ActionSkillPanelChangeAlmighty(unit, panelCtrl);
                }
            case Peldaria.ActionSkillType.hp_regeneration:
                {
                    return new ActionSkillHpRegeneration(unit, unitCtrl.CharacterUnits);
                }
        }

        // Skill types without a case reach here, so callers receive null and must check for it.
        return null;
    }

    /// <summary>
    /// オプションを生成
    /// </summary>
    public ActionOptionBase CreateOption(QuestCharacterUnit unit, List<QuestEnemyUnit> targetEnemy, ActionOptionData option, int optionalValue = 0)
    {
        // ターゲットを取ってくる
        List<IQuestUnit> targets = GetTarget(unit, targetEnemy, option.Type, option.Target);

        // 対象がなかったら破棄
        if (targets != null && targets.Count == 0)
        {
            // Only an empty list discards the option. A null list, which GetTarget returns for
            // option types it does not classify, passes this check, and the option is built with
            // null targets. For example, poison against a list where every enemy is dead yields an
            // empty list and returns here.
            return null;
        }

        switch (option.Type)
        {
            case Peldaria.ActionOption.effect_attack_up:
                {
                    return new ActionOptionCharacterAttackUp(option, targets);
                }
            case Peldaria.ActionOption.effect_defence_up:
                {
                    return new ActionOptionCharacterDefenceUp(option, targets);
                }
            case Peldaria.ActionOption.heal_hp:
                {
                    return new ActionOptionCharacterHeal(option, targets);
                }
            case Peldaria.ActionOption.heal_status_effection:
                {
                    return new ActionOptionStatusHeal(option, targets);
                }
            case Peldaria.ActionOption.protect_status_effection:
                {
                    return new ActionOptionStatusProtect(option, targets);
                }
            case Peldaria.ActionOption.protect_parameter_effection:
                {
                    return new ActionOptionParameterHeal(option, targets);
                }
            case Peldaria.ActionOption.effect_attack_down:
                {
                    return new ActionOptionEnemyAttackDown(option, targets);
                }
            case Peldaria.ActionOption.effect_defence_down:
                {
                    return new ActionOptionEnemyDefenceDown(option, targets);
                }
            case Peldaria.ActionOption.poison:
                {
                    return new ActionOptionPoison(option, targets);
                }
            case Peldaria.ActionOption.stun:
                {
                    return new ActionOptionStun(option, targets);
                }
			case Peldaria.ActionOption.knockback_damage:
			{
				// The knockback target list is just the acting unit, as resolved in GetTarget.
				return new ActionOptionKnockBack(option, targets,true);
			}
            case Peldaria.ActionOption.drain:
                {
                    // Drain is the only option that receives optionalValue, which defaults to 0
                    // when the caller omits it.
                    return new ActionOptionCharacterDrain(option, targets, optionalValue);
                }
            case Peldaria.ActionOption.effect_my_attack_down:
                {
                    return new ActionOptionCharacterAttackDown(option, targets);
                }
            case Peldaria.ActionOption.effect_my_defence_down:
                {
                    return new ActionOptionCharacterDefenceDown(option, targets);
                }
            case Peldaria.ActionOption.panel_effect_burn:
                {
                    return new ActionOptionCharacterBurnPanel(option, targets, panelCtrl);
                }
        }
        // Option types without their own class still produce a base option holding the resolved
        // targets, which may be null.
        return new ActionOptionBase(option, targets);
    }

    /// <summary>
    /// ターゲットを取ってくる
    /// </summary>
    private List<IQuestUnit> GetTarget(QuestCharacterUnit unit, List<QuestEnemyUnit> targetEnemy, Peldaria.ActionOption type, Peldaria.Targetting target)
    {
        // Splits option types into three groups: effects on allied characters, effects on enemies,
        // and effects anchored on the acting unit.
        switch (type)
        {
            // キャラに対する処理
            case Peldaria.ActionOption.protect_status_effection:
            case Peldaria.ActionOption.heal_status_effection:
            case Peldaria.ActionOption.protect_parameter_effection:
            case Peldaria.ActionOption.effect_attack_up:
            case Peldaria.ActionOption.effect_defence_up:
            case Peldaria.ActionOption.heal_hp:
            case Peldaria.ActionOption.effect_my_attack_down:
            case Peldaria.ActionOption.effect_my_defence_down:
                {
                    // ターゲット取得
                    var returnTarget = GetCharacter(unit, target);

                    // The copy is needed because List<QuestCharacterUnit> cannot be used as
                    // List<IQuestUnit> in C#, since generic lists are invariant.
                    List<IQuestUnit> returnValue = new List<IQuestUnit>();
                    foreach (var ret in returnTarget)
                    {
                        returnValue.Add(ret);
                    }

                    return returnValue;
                }
            case Peldaria.ActionOption.stun:
            case Peldaria.ActionOption.poison:
            case Peldaria.ActionOption.effect_attack_down:
            case Peldaria.ActionOption.effect_defence_down:
                {
                    List<IQuestUnit> returnTarget = new List<IQuestUnit>();
                    foreach (var
                        enemy in targetEnemy)
                    {
                        // Dead enemies are skipped, so an all-dead list gives an empty result,
                        // which CreateOption discards. targetEnemy must be non-null for these
                        // types.
                        if (enemy.IsDead == false)
                        {
                            returnTarget.Add(enemy);
                        }
                    }

                    return returnTarget;
                }
            // 自分自身
            case Peldaria.ActionOption.knockback_damage:
            case Peldaria.ActionOption.drain:
            case Peldaria.ActionOption.panel_effect_burn:
                {
                    return new List<IQuestUnit>() { unit };
                }
        }
        // Unlisted option types return null rather than an empty list, so CreateOption does not
        // discard them.
        return null;
    }

    /// <summary>
    /// ターゲットのキャラクターを取ってくる
    /// </summary>
    private List<QuestCharacterUnit> GetCharacter(QuestCharacterUnit unit, Peldaria.Targetting targetType)
    {
        List<QuestCharacterUnit> target = new List<QuestCharacterUnit>();

        switch (targetType)
        {
            // 自身のキャラにかかる
            case Peldaria.Targetting.one:
                {
                    target.Add(unit);
                    break;
                }
            // 全体均等にかかる
            case Peldaria.Targetting.full:
                {
                    // Every unit in CharacterUnits is added with no dead check, unlike the enemy
                    // branch in GetTarget.
                    target.AddRange(this.unitCtrl.CharacterUnits);
                    break;
                }
            // 同属性にかかる
            case Peldaria.Targetting.same_type:
                {
                    foreach (var ch in this.unitCtrl.CharacterUnits)
                    {
                        // Matches characters by their job master kind. The acting unit is included
                        // only if it appears in CharacterUnits itself.
                        if (ch.Data.Job.master.kind == unit.Data.Job.master.kind)
                        {
                            target.Add(ch);
                        }
                    }
                    break;
                }
            default:
                {
                    // Any other targeting value behaves like one and affects only the acting unit.
                    target.Add(unit);
                    break;
                }
        }

        // ターゲットのキャラクターを返す
        return target;
    }
}
