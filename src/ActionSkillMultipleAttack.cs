/*
 * Character skill that hits every enemy in the target list. InvokeSkill plays the multiple-attack
 * animation. OnHit computes each enemy's damage, plays the hit effect on it and applies the
 * damage. Each hit is added to the inherited damage field, which the inherited CreateOptions later
 * passes to every option.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スキル：複数の敵に攻撃
/// </summary>
public class ActionSkillMultipleAttack : ActionSkillSingleAttack
{
    public ActionSkillMultipleAttack(QuestCharacterUnit unit, List<QuestEnemyUnit> target) : base(unit, target)
    {

    }

    public override void OnHit(string effectPath)
    {
        // Computed once before the loop and reused for every enemy.
        var skillValue = QuestDamageManager.Instance.CalculateActionSkillValue(unit);

        //スキルで与えるダメージを計算
        foreach (var enemy in target)
        {
            // Reset per enemy, so a skill type not handled below deals 0 to that enemy.
            int dmg = 0;

            // In the tutorial each enemy takes the next queued value, so one queue entry is used
            // up per enemy.
            if (QuestTutorialManager.Instance.IsTutorial && QuestTutorialDataManager.Instance.IsExistForceEnemyDamageQueue)
            {
                dmg = QuestTutorialDataManager.Instance.DequeueDamageToEnemy();
            }
            else
            {
                // attack and attack_throgh_protections differ only in the last argument.
                // attack_fixed truncates the skill value, and percent_damage is based on this
                // enemy's current HP.
                switch (unit.Data.ActionSkill.skill_type)
                {
                    case Peldaria.ActionSkillType.attack:
                        dmg = QuestDamageManager.Instance.DamageCharacterToEnemy(unit, enemy, skillValue, true);
                        break;

                    case Peldaria.ActionSkillType.attack_throgh_protections:
                        dmg = QuestDamageManager.Instance.DamageCharacterToEnemy(unit, enemy, skillValue, false);
                        break;

                    case Peldaria.ActionSkillType.attack_fixed:
                        dmg = (int)unit.Data.ActionSkill.SkillData.Value;
                        break;

                    case Peldaria.ActionSkillType.percent_damage:
                        dmg = QuestDamageManager.Instance.PercentDamage(enemy.CurrentHp, unit.Data.ActionSkill.SkillData.Value);
                        break;
                }
            }

            // The inherited total is not reset in this method, so it accumulates across all
            // enemies hit.
            damage += dmg;

            //ヒットエフェクト再生
            PlayHitEffect(effectPath, enemy.Nodes.FrontNode, Vector3.zero);

            //ダメージ付与
            if (unit.Data.ActionSkill.skill_type == Peldaria.ActionSkillType.attack_fixed)
            {
                enemy.Damage(dmg, QuestDamageType.Neutral);
            }
            else
            {
                enemy.Damage(dmg, unit, unit.Data.ActionSkill.skill_type != Peldaria.ActionSkillType.attack_throgh_protections);
            }
            enemy.TemporaryDamage(dmg);
        }
    }

    /// <summary>
    /// Plays the multiple-attack state; the base class already schedules this call after its delay
    /// and the move.
    /// </summary>
    protected override void InvokeSkill()
    {
        unit.InvokeAnimation(CharacterActionBase.MultipleAttackState, target);
    }
}
