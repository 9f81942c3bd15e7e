/*
 * Enemy action aimed at a line of panels. Units standing on the given panels become the real
 * targets, and their panels are removed so only the remaining panels get crashed. The attack is
 * rebuilt against the new target list. Hit effects are placed once for each unit originally passed
 * in, at world x 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// エネミー攻撃：対象の列を狙う
/// </summary>
public class EnemyActionHorizontal : EnemyActionBase
{
    private List<IQuestUnit> targetUnit;

    public EnemyActionHorizontal(QuestEnemyAction action, QuestEnemyUnit unit, List<IQuestUnit> target, List<QuestPanel> panels, List<bool> stateChangeFlags) : base(action, unit, target, panels, stateChangeFlags, Targetting.one)
    {
        // Keeps the list the caller passed; PlayEffect uses it after target is replaced.
        targetUnit = target;

        // The attack the base constructor built still refers to the old list, which is why the
        // attack is rebuilt below.
        this.target = new List<IQuestUnit>();
        List<QuestPanel> removePanels = new List<QuestPanel>();

        foreach (var panel in panels)
        {
            if (panel.OnUnit != null)
            {
                this.target.Add(panel.OnUnit);
                removePanels.Add(panel);
            }
        }

        // Removal happens after the scan so the list is not changed while it is being enumerated.
        // this.panels is the caller's list object, so the caller sees the removal too.
        foreach (var panel in removePanels)
        {
            this.panels.Remove(panel);
        }

        if (attackData != null)
        {
            switch (attackData.Type)
            {
                case Peldaria.ActionOption.attack:
                    attack = new ActionOptionAttack(attackData, this.target, unit);
                    break;
                case Peldaria.ActionOption.percent_damage_base_now:
                    attack = new ActionOptionPercentAttackBaseNow(attackData, this.target, unit);
                    break;
                case Peldaria.ActionOption.percent_damage_base_total:
                    attack = new ActionOptionPercentAttackBaseTotal(attackData, this.target, unit);
                    break;
                default:
                    attack = new ActionOptionAttack(attackData, this.target, unit);
                    break;
            }
        }
    }

    protected override void PlayEffect(string effectPath)
    {
        foreach (var unit in targetUnit)
        {
            var pos = unit.UnitNode.Bottom.transform.position;
            // Only x is zeroed, so the effect sits at world x 0 at the unit's height and depth.
            pos.x = 0;
            PlayHitEffect(effectPath, null, pos, true, true);
        }
    }
}
