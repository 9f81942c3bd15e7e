/*
 * Melee enemy action. After the base call starts the enemy's action animation, the enemy moves
 * toward the first target, waits, then moves back to where it stood at construction.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;

/// <summary>
/// エネミー攻撃：近接のアクション
/// </summary>
public class EnemyActionNear : EnemyActionBase
{
    private static readonly float AttackMoveTime = 0.25f;
    private static readonly float MoveBackTime = 0.1f;
    private static readonly float MoveBackDelay = 0.75f;
    /// <summary>
    /// Added to the z offset, so the move ends 2 units lower in z than the target.
    /// </summary>
    private static readonly float MoveOffsetZ = -2f;

    protected Vector3 basePosition;

    public EnemyActionNear(QuestEnemyAction action, QuestEnemyUnit unit, List<IQuestUnit> target, List<QuestPanel> panels, List<bool> stateChangeFlags) : base(action, unit, target, panels, stateChangeFlags, Targetting.one)
    {
        // Local position captured at construction as the return point.
        basePosition = unit.transform.localPosition;
    }

    protected override void InvokeAction()
    {
        base.InvokeAction();

        // Assumes at least one target; the offset is the world-space gap to the first one.
        Vector3 offset = target[0].GameObject.transform.position - unit.transform.position;
        offset.z += MoveOffsetZ;

        //移動
        TransitionManager.Instance.MoveBy(unit.gameObject, offset, AttackMoveTime, OnMoveEnd);
    }

    /// <summary>
    /// The return move starts MoveBackDelay (0.75 s) after the approach ends and lasts
    /// MoveBackTime.
    /// </summary>
    protected void OnMoveEnd()
    {
        //移動する
        TimeManager.Instance.Add(MoveBackDelay, () =>
        {
            TransitionManager.Instance.MoveTo(unit.gameObject, basePosition, MoveBackTime, null);
        });
    }
}
