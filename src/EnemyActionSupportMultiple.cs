/*
 * Support action with full targetting for its option data. It passes empty panel and flag lists,
 * so no panels are changed.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// エネミー攻撃：複数支援アクション
/// </summary>
public class EnemyActionSupportMultiple : EnemyActionBase
{
    public EnemyActionSupportMultiple(QuestEnemyAction action, QuestEnemyUnit unit, List<IQuestUnit> target) : base(action, unit, target, new List<QuestPanel>() ,new List<bool>(), Targetting.full)
    {

    }
}
