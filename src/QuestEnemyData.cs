/*
 * Holds the battle state of one enemy on top of the shared unit statuses: current HP, a turn
 * counter and a stun flag of its own. The constructor loads the model master and sorts the
 * master's actions by trigger into preemptive, encounter, HP-threshold, default and death slots.
 * Enemy stun is tracked by the isStun flag instead of the stun turn count. The flag is set once
 * through SetStun and ends when Turn drops to zero or below, or when a refresh clears it.
 * QuestEnemyWeakStatus derives a bar colour from which of three classes the enemy is weak to.
 */
using System.Collections.Generic;
using System.Linq;

using Peldaria;

using UnityEngine;

public class QuestEnemyData : QuestUnitData
{
    /// <summary>
    /// Starts at 1, but the constructor replaces it with the master's turn.
    /// </summary>
    private int turn = 1;

    private int currentHP;
    private bool isStun;

    public QuestEnemyData(QuestEnemyMaster master)
    {
        this.Master = master;

        using (var cnn = new QuestEnemyModelMasterConnection())
        {
            this.ModelMaster = cnn.GetById(this.Master.model_id);
        }

        this.CurrentHP = master.hp;
        this.turn = master.turn;

        // RestActions and ActionList are separate list copies, so removing from one leaves the
        // other and the master's list unchanged.
        this.RestActions = new List<QuestEnemyAction>(master.actions);
        this.ActionList = new List<QuestEnemyAction>(this.RestActions);

        // Only the first action with each single-slot trigger is kept; the slot is null when no
        // action has that trigger.
        this.PreemptiveAction = this.RestActions.FirstOrDefault(action => action.trigger == QuestEnemyAttackTrigger.preemptive);
        this.EncountAction = this.RestActions.FirstOrDefault(action => action.trigger == QuestEnemyAttackTrigger.at_encounted);

        var actionAtHpLow = this.RestActions.Where(action => action.trigger == QuestEnemyAttackTrigger.at_hp_low);
        if (actionAtHpLow != null)
        {
            // Highest threshold first; with at_hp_low values 50 and 20 the list is [50, 20].
            this.AtHpLowAction = actionAtHpLow.OrderByDescending(a => a.trigger_value).ToList();
        }

        var actionInHpLow = this.RestActions.Where(action => action.trigger == QuestEnemyAttackTrigger.in_hp_low);
        if (actionInHpLow != null)
        {
            // Lowest threshold first, the reverse of AtHpLowAction.
            this.InHpLowAction = actionInHpLow.OrderBy(a => a.trigger_value).ToList();
        }

        this.DefaultAction = this.RestActions.Where(action => action.trigger == QuestEnemyAttackTrigger.always).ToList();
        this.DeathAction = this.RestActions.FirstOrDefault(action => action.trigger == QuestEnemyAttackTrigger.at_death);
    }

    public int CurrentHP
    {
        get
        {
            return this.currentHP;
        }
        set
        {
            // Clamped above at the master's max HP but not below; with hp 1000, setting 1200
            // stores 1000 and setting -50 stores -50.
            this.currentHP = value >= this.Master.hp ? this.Master.hp : value;
        }
    }

    public int Turn
    {
        get
        {
            return this.turn;
        }

        set
        {
            this.turn = value;

            // 解除条件としてターン経過を持っているので、経過したら処理
            if (this.turn <= 0 && this.isStun)
            {
                this.isStun = false;
                if (this.ChangeStunStatusHandler != null)
                {
                    this.ChangeStunStatusHandler(false);
                }
            }
        }
    }

    public QuestEnemyMaster Master { get; private set; }

    public List<QuestEnemyAction> RestActions { get; set; }

    public QuestEnemyModelMaster ModelMaster { get; private set; }

    public QuestEnemyAction PreemptiveAction { get; set; }

    public QuestEnemyAction EncountAction { get; set; }

    public List<QuestEnemyAction> AtHpLowAction { get; set; }

    public List<QuestEnemyAction> InHpLowAction { get; set; }

    public List<QuestEnemyAction> DefaultAction { get; set; }

    public QuestEnemyAction DeathAction { get; set; }

    // スタン
    public override bool IsStun
    {
        get
        {
            return this.isStun;
        }
    }

    public List<QuestEnemyAction> ActionList { get; private set; }

    /// <summary>
    /// Ignored while the enemy is already stunned, so a second stun neither extends nor restarts
    /// it. The handler is raised before the flag is set. stunStatus.turn is overwritten rather than
    /// added to as in the base class.
    /// </summary>
    protected override void SetStun(int turn)
    {
        if (!this.isStun)
        {
            if (this.ChangeStunStatusHandler != null)
            {
                this.ChangeStunStatusHandler(true);
            }

            this.stunStatus.turn = turn;
            this.isStun = true;
        }
    }

    /// <summary>
    /// Ticks the stun count but raises no stun handler and leaves isStun as it is, so the enemy's
    /// stun does not end here.
    /// </summary>
    protected override void DecrementStunTurn()
    {
        this.DecrementTurnStatus(ref this.stunStatus);
    }

    // A healed stun also ends the enemy's own stun flag, before the handlers are raised.
    public override void RefreshStun()
    {
        this.isStun = false;
        base.RefreshStun();
    }

    public override void RefreshAbnormalStatus()
    {
        // Cleared before the base call so the handlers raised there already see IsStun as false.
        this.isStun = false;
        base.RefreshAbnormalStatus();
    }
}

internal class QuestEnemyWeakStatus
{
    /// <summary>
    /// One colour for each single weakness and each pair of weaknesses, and white when there is
    /// none.
    /// </summary>
    private static readonly Color WeakAttackerColor = new Color(1f, 0f, 0f);
    private static readonly Color WeakWizardColor = new Color(0.8f, 0.2f, 1f);
    private static readonly Color WeakShooterColor = new Color(0f, 1f, 0.2f);
    private static readonly Color WeakAttackerAndShooterColor = new Color(1f, 1f, 0f);
    private static readonly Color WeakWizardAndAttackerColor = new Color(1f, 0.2f, 0.8f);
    private static readonly Color WeakShooterAndWizardColor = new Color(0f, 0.6f, 1f);
    private static readonly Color NoneWeakColor = new Color(1f, 1f, 1f);

    private QuestEnemyAttributeEfficient attacker;
    private QuestEnemyAttributeEfficient wizard;
    private QuestEnemyAttributeEfficient shooter;
    private int weakCount;

    public QuestEnemyWeakStatus(QuestEnemyMaster enemy)
    {
        // Because every value starts at normal, an enemy with no weaknesses makes UpdateStatus
        // return false and the bar stays white.
        this.attacker = QuestEnemyAttributeEfficient.normal;
        this.wizard = QuestEnemyAttributeEfficient.normal;
        this.shooter = QuestEnemyAttributeEfficient.normal;
        this.weakCount = 0;
        this.BarColor = NoneWeakColor;

        this.UpdateStatus(enemy);
    }

    public Color BarColor { get; private set; }

    /// <summary>
    /// Copies the three efficiency values and returns true only when at least one of them differed;
    /// only then are the weak count and the colour recomputed.
    /// </summary>
    public bool UpdateStatus(QuestEnemyMaster enemy)
    {
        var changed = false;

        if (this.attacker != enemy.efficient_knight)
        {
            this.attacker = enemy.efficient_knight;
            changed = true;
        }

        if (this.wizard != enemy.efficient_wizard)
        {
            this.wizard = enemy.efficient_wizard;
            changed = true;
        }

        if (this.shooter != enemy.efficient_gunner)
        {
            this.shooter = enemy.efficient_gunner;
            changed = true;
        }

        if (!changed)
        {
            return false;
        }

        this.weakCount = 0;
        if (this.attacker == QuestEnemyAttributeEfficient.weak)
        {
            this.weakCount++;
        }

        if (this.wizard == QuestEnemyAttributeEfficient.weak)
        {
            this.weakCount++;
        }

        if (this.shooter == QuestEnemyAttributeEfficient.weak)
        {
            this.weakCount++;
        }

        this.UpdateColor();
        return true;
    }

    private void UpdateColor()
    {
        var attackerWeak = this.attacker == QuestEnemyAttributeEfficient.weak;
        var wizardWeak = this.wizard == QuestEnemyAttributeEfficient.weak;
        var shooterWeak = this.shooter == QuestEnemyAttributeEfficient.weak;

        // A count of three matches no case, so BarColor keeps its previous value.
        switch (this.weakCount)
        {
            case 0:
                this.BarColor = NoneWeakColor;
                break;

            case 1:
                if (attackerWeak)
                {
                    this.BarColor = WeakAttackerColor;
                }
                else if (wizardWeak)
                {
                    this.BarColor = WeakWizardColor;
                }
                else if (shooterWeak)
                {
                    this.BarColor = WeakShooterColor;
                }
                break;

            case 2:
                // Each pair has its own colour; for example wizard and shooter both weak gives (0,
                // 0.6, 1).
                if (attackerWeak && shooterWeak)
                {
                    this.BarColor = WeakAttackerAndShooterColor;
                }
                else if (wizardWeak && attackerWeak)
                {
                    this.BarColor = WeakWizardAndAttackerColor;
                }
                else if (shooterWeak && wizardWeak)
                {
                    this.BarColor = WeakShooterAndWizardColor;
                }
                break;
        }
    }
}
