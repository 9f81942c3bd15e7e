/*
 * Holds the abstract unit action with a shared hit-effect helper, and the enemy action that runs
 * an enemy's turn. The constructor splits the effect list into one attack option and the other
 * options, then builds the attack object by type. Invoke shows a cut-in or the action name when
 * needed and then plays the enemy's action. OnHit applies the attack, changes panels and plays
 * effects. OnActionFinish applies cached panel states, builds the other options with the attack's
 * total damage and schedules them, then fires the finish callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Peldaria;

//エネミーの攻撃クラスの基底クラス
public abstract class QuestUnitAction
{
    protected QuestUnitAction()
    {
    }

    public abstract void Invoke();

    /// <summary>
    /// 汎用効果再生
    /// </summary>
    protected virtual void PlayHitEffect(string effectPath, GameObject target, Vector3 pos, bool isWorldDefaultScale = true, bool isWorldDefaultRotation = false)
    {
        // A null or empty path plays nothing; otherwise the path is converted to the bundle prefab
        // format first.
        if (!string.IsNullOrEmpty(effectPath))
        {
            GameObject effect = QuestEffectManager.Instance.Play(
                Jalvezo.Common.BundlePathTool.GetPrefabBundlePathFormat(effectPath),
                target,
                pos,
                null,
                0,
                true,
                isWorldDefaultScale : isWorldDefaultScale,
                isWorldDefaultRotation : isWorldDefaultRotation
                );
        }
    }
}

public class EnemyActionBase : QuestUnitAction
{
    protected Peldaria.QuestEnemyAction action;
    protected QuestEnemyUnit unit;
    protected List<IQuestUnit> target;
    protected List<QuestPanel> panels;
    /// <summary>
    /// Parallel to panels: entry i says whether panels[i] also takes the effect's state when the
    /// action finishes.
    /// </summary>
    protected List<bool> stateChangeFlags;

    /// <summary>
    /// Stays null when attackData is null or its type is not one of the three damage types.
    /// </summary>
    protected ActionOptionAttack attack;
    protected List<ActionOptionBase> option;

    /// <summary>
    /// If several damage-type effects are listed, the last one wins, because CreateOptionData
    /// overwrites this field.
    /// </summary>
    protected ActionOptionData attackData;
    protected List<ActionOptionData> optionData;

    protected Action actionFinishEvent;

    private Targetting targetting;
    /// <summary>
    /// Filled during the hit and applied in OnActionFinish.
    /// </summary>
    private List<QuestPanel> changeStatePanels;

    public EnemyActionBase(QuestEnemyAction action, QuestEnemyUnit unit, List<IQuestUnit> target, List<QuestPanel> panels, List<bool> stateChangeFlags, Targetting targetting = Targetting.one)
    {
        this.action = action;
        this.unit = unit;
        this.target = target;
        this.panels = panels;
        this.stateChangeFlags = stateChangeFlags;
        this.targetting = targetting;

        // Must run before the switch because it is what fills attackData.
        CreateOptionData();

        if (attackData != null)
        {
            switch (attackData.Type)
            {
                case Peldaria.ActionOption.attack:
                    attack = new ActionOptionAttack(attackData, target, unit);
                    break;
                case Peldaria.ActionOption.percent_damage_base_now:
                    attack = new ActionOptionPercentAttackBaseNow(attackData, target, unit);
                    break;
                case Peldaria.ActionOption.percent_damage_base_total:
                    attack = new ActionOptionPercentAttackBaseTotal(attackData, target, unit);
                    break;
            }
        }

        changeStatePanels = new List<QuestPanel>();
    }

    public string Description { get { return action.Description; } }
    public ActionOptionData AttackData { get { return attackData; } }
    /// <summary>
    /// True only for the hp-low, encounter and preemptive triggers.
    /// </summary>
    protected bool IsViewActionName
    {
        get
        {
            switch (action.trigger)
            {
                case QuestEnemyAttackTrigger.at_hp_low:
                case QuestEnemyAttackTrigger.at_encounted:
                case QuestEnemyAttackTrigger.preemptive:
                    return true;

                default:
                    return false;
            }
        }
    }
    public sealed override void Invoke()
    {
        // A cut-in with an image takes priority over the name. Both of them call InvokeAction when
        // they finish, and otherwise InvokeAction runs at once.
        if (action.Cutin != null && !string.IsNullOrEmpty(action.Cutin.image))
        {
            QuestEnemyActionCtrl.Instance.ShowCutin(action.Cutin.Message, action.Cutin.image, action.Cutin.sound_event, InvokeAction);
        }
        else if (!string.IsNullOrEmpty(action.name) && IsViewActionName)
        {
            QuestEnemyActionCtrl.Instance.ShowName(Localizer.Translate(action.name), InvokeAction);
        }
        else
        {
            InvokeAction();
        }
    }

    public virtual void OnHit(string effectPath)
    {
        // The attack runs first, so attack.Damage is filled before OnActionFinish reads it.
        if (attack != null)
        {
            attack.Invoke();
        }

        //パネル状態の変化
        InvokePanelChange();

        //ヒットエフェクト再生
        PlayEffect(effectPath);
    }

    public void OnActionFinish()
    {
        //立ち絵を表示状態に戻す
        QuestEnemyActionCtrl.Instance.VisibleAllPanel();

        //パネル状態の変化
        if (changeStatePanels.Count > 0)
        {
            // States are applied only at finish, using the state mapped from the panel effect
            // type.
            ChangePanalState(GetStateByType());
        }

        //オプション
        CreateOptions();
        // CreateOptions must come before InvokeOption. It reads attack.Damage, which is still 0 if
        // OnHit never ran.
        InvokeOption();

        // HP judgement is updated right away, before the scheduled options run.
        QuestDamageManager.Instance.UpdateJudgeHp();
    }

    public void SetEvent(Action actionFinishEvent)
    {
        this.actionFinishEvent = actionFinishEvent;
    }

    protected virtual void InvokeAction()
    {
        // An empty effect_name means action 1; otherwise "3" plays action 3. int.Parse throws on
        // text that is not an integer.
        int actionId = string.IsNullOrEmpty(action.effect_name) ? 1 : int.Parse(action.effect_name);
        unit.PlayAction(actionId);
    }

    /// <summary>
    /// The first option runs with no delay, and the spacing is a fixed constant d. Three options
    /// run at 0, d and 2d with the callback at 3d, and an empty list fires the callback with no
    /// delay.
    /// </summary>
    protected void InvokeOption()
    {
        var delay = 0.0f;

        for (int i = 0; i < option.Count; i++)
        {
            TimeManager.Instance.Add(delay, (ActionOptionBase actionOption) => { actionOption.Invoke(); }, option[i] );
            delay += QuestConstantManager.DelayTimeOfActionSkillOption;
        }

        TimeManager.Instance.Add(delay, () =>
        {
            if (actionFinishEvent != null)
            {
                actionFinishEvent();
            }
        });
    }

    protected virtual void PlayEffect(string effectPath)
    {
        // The loop variable hides the unit field, so effects go on each target's front node.
        foreach (var unit in target)
        {
            PlayHitEffect(effectPath, unit.UnitNode.Front, Vector3.zero);
        }
    }

    protected void InvokePanelChange()
    {
        //パネルの状態を変化
        switch (action.PanelEffect.change_type)
        {
            //普通の色の変化
            case PanelEffectType.change_color:
                ChangePanalColor();
                break;
            //ロック
            case PanelEffectType.panel_lock:
            // These five types crash panels and also cache flagged panels for the state change at
            // finish. change_color and every other type only crash panels.
            case PanelEffectType.poison:
            case PanelEffectType.burn:
            case PanelEffectType.freeze:
            case PanelEffectType.dark:
                ChangePanelColorOrCacheState();
                break;
            //デフォルト
            default:
                ChangePanalColor();
                break;
        }
    }

    /// <summary>
    /// 色の変化必要
    /// </summary>
    protected void ChangePanalColor()
    {
        // Each panel is re-popped at random. The sound plays once, and only if there is at least
        // one panel.
        foreach (var panel in panels)
        {
            QuestPanelUtil.CrashWithRandom(panel);
        }

        if (panels.Count > 0)
        {
            QuestPanelUtil.PlaySECrashPanel(action.PanelEffect.change_type, action.PanelEffect.target_type);
        }
    }

    /// <summary>
    /// 色の変化＋効果のキャシュ
    /// </summary>
    protected void ChangePanelColorOrCacheState()
    {
        int count = 0;
        // stateChangeFlags needs at least as many entries as panels. count ends equal to
        // panels.Count, so the sound plays whenever there is any panel.
        for (int i=0; i<panels.Count; i++)
        {
            if (stateChangeFlags[i])
            {
                changeStatePanels.Add(panels[i]);
            }
            QuestPanelUtil.CrashWithRandom(panels[i]);

            count++;
        }

        if (count > 0)
        {
            QuestPanelUtil.PlaySECrashPanel(action.PanelEffect.change_type, action.PanelEffect.target_type);
        }
    }

    /// <summary>
    /// 色の変化終了後の残りターンとステータスの表示
    /// </summary>
    protected void ChangePanalState(QuestPanelStateType state)
    {
        foreach (var panel in changeStatePanels)
        {
            QuestPanelUtil.ChangePanelState(panel, state);
        }
    }

	/// <summary>
	/// panel_lock maps to Jammer, and every unlisted type maps to Normal.
	/// </summary>
	protected QuestPanelStateType GetStateByType()
	{
		switch (action.PanelEffect.change_type)
		{
			case PanelEffectType.poison:
				return QuestPanelStateType.Poison;

			case PanelEffectType.burn:
				return QuestPanelStateType.Burn;

			case PanelEffectType.freeze:
				return QuestPanelStateType.Freeze;

			case PanelEffectType.panel_lock:
				return QuestPanelStateType.Jammer;

			case PanelEffectType.dark:
				return QuestPanelStateType.Dark;

			default:
				return QuestPanelStateType.Normal;
		}
	}

    protected void CreateOptionData()
    {
        optionData = new List<ActionOptionData>();

        // Each effect becomes option data with this action's targetting. The three damage types go
        // to attackData and the rest go to optionData in list order.
        foreach (var effect in action.effect_type_values)
        {
            ActionOptionData option = new ActionOptionData(effect, targetting);
            if (effect.type == ActionOption.attack || effect.type == ActionOption.percent_damage_base_now || effect.type == ActionOption.percent_damage_base_total)
            {
                attackData = option;
            }
            else
            {
                optionData.Add(option);
            }
        }
    }

    protected void CreateOptions()
    {
        option = new List<ActionOptionBase>();

        // The attack's total damage, or 0 with no attack, is passed to every factory call; null
        // results are dropped.
        int dmg = attack != null ? attack.Damage : 0;

        for (int i = 0; i < optionData.Count; i++)
        {
            var act = QuestEnemyActionCtrl.Instance.CreateOption(unit, target, optionData[i], dmg);
            if (act != null)
            {
                option.Add(act);
            }
        }
    }
}
