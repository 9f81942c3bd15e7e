/*
 * Support action with single targeting. It passes empty panel and flag lists, so no panels are
 * changed.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// エネミー攻撃：単体支援攻撃
/// </summary>
public class EnemyActionSupportSingle : EnemyActionBase
{
    public EnemyActionSupportSingle(QuestEnemyAction action, QuestEnemyUnit unit, List<IQuestUnit> target) : base(action, unit, target, new List<QuestPanel>(), new List<bool>(),Targetting.one)
    {

    }
}
