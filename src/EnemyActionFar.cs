/*
 * Enemy ranged action with no behaviour of its own; it builds the base action with single
 * targeting.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// エネミー攻撃：遠隔のアクション
/// </summary>
public class EnemyActionFar : EnemyActionBase
{
    public EnemyActionFar(QuestEnemyAction action, QuestEnemyUnit unit, List<IQuestUnit> target, List<QuestPanel> panels, List<bool> stateChangeFlags) : base(action, unit, target, panels, stateChangeFlags, Targetting.one)
    {
    }
}
