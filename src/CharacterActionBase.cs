/*
 * Drives a character skill's timeline. Invoke waits a fixed delay, moves the character toward its
 * targets and calls InvokeSkill to start the animation, and OnHit is the hook subclasses override
 * for the hit. OnSkillFinish builds the options, waits, returns the character to its starting
 * position and idle pose, fires the skill-finish callback, then runs the options in turn and fires
 * the option-finish callback last. SetEvent has to be called before that finish delay ends for
 * either callback to fire.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//キャラクターのスキル実行のオペレーション
public class CharacterActionBase : QuestUnitAction
{
    protected QuestCharacterUnit unit;
    protected List<QuestEnemyUnit> target;
    /// <summary>
    /// Rebuilt by CreateOptions in OnSkillFinish; InvokeOption reads it.
    /// </summary>
    protected List<ActionOptionBase> option;

    protected Action skillFinishEvent;
    protected Action skillOptionFinishEvent;

    /// <summary>
    /// World position captured in the constructor; the character is moved back here when the skill
    /// finishes.
    /// </summary>
    protected Vector3 basePosition = Vector3.zero;

    /// <summary>
    /// target defaults to null for skills with no enemy targets, such as the panel and timer
    /// skills.
    /// </summary>
    public CharacterActionBase(QuestCharacterUnit unit, List<QuestEnemyUnit> target = null)
    {
        this.unit = unit;
        this.target = target;

        basePosition = unit.transform.position;
    }

    protected static readonly string SingleAttackState = "skill_attack_single";
    protected static readonly string MultipleAttackState = "skill_attack_multiple";
    protected static readonly string SupportState = "skill_support";

    /// <summary>
    /// Sealed so every skill starts after the same delay; subclasses change InvokeSkill instead.
    /// </summary>
    public sealed override void Invoke()
    {
        //キャラクターの再生時間が経ってから動作
        TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfInvokeSkill, () =>
        {
			//目標の位置に移動
			unit.MoveBeginSkillPosition(target);
			//立ち絵の動作
			InvokeSkill();
		});
    }

    public virtual void OnHit(string effectPath)
    {
    }

    public void OnSkillFinish()
    {
        // Options are built before the delay, after the hit, so subclasses can pass in the damage
        // computed in OnHit.
        CreateOptions();

        TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfSkillFinish, () =>
        {
            //立ち絵の回転を元に戻して
            unit.SetMoveToPositionByTime(basePosition, 0f, null);
            unit.RotateToDefault();
            unit.PlayIdleAnimation();
            // Fired before the options start running.
            if (skillFinishEvent != null)
            {
                skillFinishEvent();
            }
            InvokeOption();
        });
    }

    public void SetEvent(Action skillFinishEvent, Action skillOptionFinishEvent)
    {
        this.skillFinishEvent = skillFinishEvent;
        this.skillOptionFinishEvent = skillOptionFinishEvent;
    }

    protected virtual void InvokeSkill()
    {
        // Plays the support state with no targets; attack skills override this.
        unit.InvokeAnimation(CharacterActionBase.SupportState);
    }

    /// <summary>
    /// Each option starts at the base delay plus the DelayTime of every earlier option. With the
    /// default DelayTime equal to the base delay d, three options run at d, 2d and 3d, and the
    /// finish callback runs at 4d.
    /// </summary>
    protected void InvokeOption()
    {
        float delay = QuestConstantManager.DelayTimeOfActionSkillOption;

        for (int i =0; i< option.Count; i++)
        {
            // The option is passed as an argument rather than captured through the loop index, so
            // each callback gets its own option.
            TimeManager.Instance.Add(delay, (ActionOptionBase actionOption) => { actionOption.Invoke(); }, option[i]);
            delay += option[i].DelayTime;
        }

        TimeManager.Instance.Add(delay, () =>
        {
            if (skillOptionFinishEvent != null)
            {
                skillOptionFinishEvent();
            }
        });
    }

    /// <summary>
    /// Passes 0 damage to the factory and drops null results.
    /// </summary>
    protected virtual void CreateOptions()
    {
        option = new List<ActionOptionBase>();

        for (int i = 0; i < unit.Data.ActionSkill.SkillData.OptionCount; i++)
        {
            var act = QuestCharacterActionSkillCtrl.Instance.CreateOption(unit, target, unit.Data.ActionSkill.SkillData.OptionData[i], 0);
            if (act != null)
            {
                option.Add(act);
            }
        }
    }
}
