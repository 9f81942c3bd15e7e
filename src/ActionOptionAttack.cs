/*
 * Applies an enemy's damaging attack option to each target unit and adds each hit to Damage.
 * EnemyActionBase.CreateOptions later reads Damage and passes it to the enemy's other options.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using System.Collections.Generic;

//エネミー攻撃のダメージ効果
public class ActionOptionAttack : ActionOptionBase
{
	protected QuestEnemyUnit enemy;
	public ActionOptionAttack(ActionOptionData option, List<IQuestUnit> target, QuestEnemyUnit enemy) : base(option, target)
	{
		this.enemy = enemy;
		Damage = 0;
	}

	public int Damage { get; protected set; }

	public override void Invoke()
	{
        foreach (var unit in target)
        {
            int damage = QuestDamageManager.Instance.DamageEnemyToCharacter(enemy, unit as QuestCharacterUnit, option.Value);

            // During a tutorial with queued forced damage, the computed value is replaced by the
            // next queued value, so each target uses up one queue entry.
            if (QuestTutorialManager.Instance.IsTutorial && QuestTutorialDataManager.Instance.IsExistForceCharacterDamageQueue)
            {
                damage = QuestTutorialDataManager.Instance.DequeueDamageToCharacter();
            }

            // Damage is reset only in the constructor, so it is the sum over every target hit.
            Damage += damage;
            unit.Damage(damage, enemy);
        }
	}
}
