/*
 * Character skill that attacks only the first enemy in the target list. InvokeSkill plays the
 * single-attack animation. OnHit computes the damage by skill type or from the tutorial queue,
 * stores it, plays the hit effect and applies it. CreateOptions then hands that stored damage to
 * each option, so it gives the intended value only after OnHit has run. ActionSkillMultipleAttack
 * derives from this class and reuses the field and CreateOptions.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スキル：単一の敵に攻撃
/// </summary>
public class ActionSkillSingleAttack : CharacterActionBase
{
    /// <summary>
    /// Damage from the last OnHit. It starts at 0 and is read by CreateOptions.
    /// </summary>
    protected int damage;
    public ActionSkillSingleAttack(QuestCharacterUnit unit, List<QuestEnemyUnit> target) : base(unit, target)
    {
    }

    public override void OnHit(string effectPath)
    {
        //スキルで与えるダメージを計算
        if (QuestTutorialManager.Instance.IsTutorial && QuestTutorialDataManager.Instance.IsExistForceEnemyDamageQueue)
        {
            // The tutorial queue overrides the normal calculation and uses up one entry.
            damage = QuestTutorialDataManager.Instance.DequeueDamageToEnemy();
        }
        else
        {
            // Any type not listed leaves damage at its previous value. attack_fixed truncates the
            // value, so 500.9 deals 500. percent_damage is based on the first target's current HP.
            switch (unit.Data.ActionSkill.skill_type)
            {
                case Peldaria.ActionSkillType.attack:
                    damage = QuestDamageManager.Instance.DamageCharacterToEnemy(unit, target[0], QuestDamageManager.Instance.CalculateActionSkillValue(unit), true);
                    break;

                case Peldaria.ActionSkillType.attack_throgh_protections:
                    damage = QuestDamageManager.Instance.DamageCharacterToEnemy(unit, target[0], QuestDamageManager.Instance.CalculateActionSkillValue(unit), false);
                    break;

                case Peldaria.ActionSkillType.attack_fixed:
                    damage = (int)unit.Data.ActionSkill.SkillData.Value;
                    break;

                case Peldaria.ActionSkillType.percent_damage:
                    damage = QuestDamageManager.Instance.PercentDamage(target[0].CurrentHp, unit.Data.ActionSkill.SkillData.Value);
                    break;
            }
        }


        //ヒット時のエフェクトを再生
        PlayHitEffect(effectPath, target[0].Nodes.FrontNode, Vector3.zero);

        //ダメージ付与
        if (unit.Data.ActionSkill.skill_type == Peldaria.ActionSkillType.attack_fixed)
        {
            // Fixed damage is applied as Neutral with no attacker.
            target[0].Damage(damage, QuestDamageType.Neutral);
        }
        else
        {
            // The flag is false only for attack_throgh_protections, matching the false passed to
            // DamageCharacterToEnemy above.
            target[0].Damage(damage, unit, unit.Data.ActionSkill.skill_type != Peldaria.ActionSkillType.attack_throgh_protections);
        }
        target[0].TemporaryDamage(damage);
    }

    protected override void InvokeSkill()
    {
        unit.InvokeAnimation(CharacterActionBase.SingleAttackState, target);
    }

    /// <summary>
    /// Overrides the base version so the factory receives the stored damage instead of 0. Null
    /// results from the factory are skipped.
    /// </summary>
    protected override void CreateOptions()
    {
        option = new List<ActionOptionBase>();

        for (int i=0; i< unit.Data.ActionSkill.SkillData.OptionCount; i++)
        {
            var act = QuestCharacterActionSkillCtrl.Instance.CreateOption(unit, target, unit.Data.ActionSkill.SkillData.OptionData[i], damage);
            if (act != null)
            {
                option.Add(act);
            }
        }
    }
}
