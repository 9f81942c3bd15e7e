/*
 * Plays the quest-start sequence: a stage-name effect with the auto-skill dialog, then buff
 * effects from each character's auto skill and accessory passives. CreateAutoSkillEffectData
 * groups affected units into one entry per effect type (attack, defense, life, timer), listing
 * each unit at most once per entry. PlayAutoSkillEffect schedules each non-empty entry through
 * TimeManager, 0.7 seconds after the previous one. After the last delay it destroys the start
 * effect object and calls the finish handler. The effect object is shared by the dialog's close
 * callback, which animates it, and by the finish step, which destroys it if present.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;
using UnityEngine;

public class QuestStartEffectManager
{
	protected QuestPuzzleCtrl puzzleController;

	protected QuestUICtrl uiController;

	private static readonly float AutoSkillEffectTime = 0.7f;

	protected GameObject effectObject;

	public static long LifeUpEffect = 1030101210;

	public static long TimerUpEffect = 1030101150;

	private List<QuestStartEffectData> effectDatas = new List<QuestStartEffectData>();

	public QuestStartEffectManager(QuestPuzzleCtrl puzzleController, QuestUICtrl uiController)
	{
		this.puzzleController = puzzleController;
		this.uiController = uiController;
	}

	public void OpenAutoSkillDialog(string stageName, System.Action openHandler, System.Action closeHandler)
	{
		// The start effect is placed in the UI main container and labeled with the stage name.
		this.effectObject = QuestEffectManager.Instance.UIQuestStartEffect(uiController.MainContainer.gameObject);
		this.effectObject.GetComponent<LabelEffectController>().Text = stageName;

        QuestSoundManager.Instance.PlayNormalBgm();

		// Both timers count from this call: the auto-skill sound plays at one delay and the dialog
		// opens at another.
		TimeManager.Instance.Add(QuestConstantManager.DelayTimeShowAutoSkill, delegate {
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Common.PlayAutoSkill);
		});

		TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfViewAutoSkillDialog, delegate
		{
			// Goes through the protected virtual overload, so subclasses can change how the dialog
			// opens.
			this.OpenAutoSkillDialog(openHandler, closeHandler);
		});
	}

	public void PlayAutoSkillEffect(System.Action finishHandler)
	{
		this.CreateAutoSkillEffectData();

		// Shared by the empty path and the delayed path, so the effect is cleaned up and the
		// caller notified either way.
		System.Action finish = delegate {
			if (this.effectObject != null)
			{
				UnityEngine.Object.Destroy(this.effectObject);
			}

			if (finishHandler != null)
			{
				finishHandler();
			}
		};

		// With no entries, finish runs immediately and synchronously.
		if (effectDatas.Count <= 0)
		{
			finish();
			return;
		}

		// Entries play in the order they were first created, not in enum order. For example, with
		// AttackUp, an empty DefenseUp and LifeUp, attack plays at 0, life at 0.7, and finish runs
		// at 1.4.
		var delay = (float)0.0;

		foreach (var data in effectDatas)
		{
			// Entries with no target are skipped and add no delay.
			if (data.Targets == null || data.Targets.Count <= 0)
			{
				continue;
			}

			switch (data.Type)
			{
			case QuestStartEffectType.AttackUp:
				this.PlayEffect(ActionOptionCharacterAttackUp.AttackUpEffect, Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayAtkUp, data.Targets, delay);
				break;
			case QuestStartEffectType.DefenseUp:
				this.PlayEffect(ActionOptionCharacterDefenceUp.DefenceUpEffect, Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayDefUp, data.Targets, delay);
				break;
			case QuestStartEffectType.LifeUp:
				this.PlayEffect(LifeUpEffect, Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayLifeUp, data.Targets, delay);
				break;
			case QuestStartEffectType.TimerUp:
				this.PlayEffect(TimerUpEffect, Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayTimerUp, data.Targets, delay);
				break;
			}

			delay += AutoSkillEffectTime;
		}

		// Finish is scheduled 0.7 seconds after the last effect starts.
		TimeManager.Instance.Add(delay, delegate {
			finish();
		});
	}

	protected virtual void OpenAutoSkillDialog(System.Action openHandler, System.Action closeHandler)
	{
		uiController.OpenAutoSkillDialog(openHandler, delegate
		{
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.System.RunNear);
			// When the dialog closes, the run sound plays and the "queststart" animator flag is
			// set on the start effect before closeHandler runs.
			this.effectObject.GetComponent<Animator>().SetBool("queststart", true);
			if (closeHandler != null)
			{
				closeHandler();
			}
		});
	}

	private void CreateAutoSkillEffectData()
	{
		// For each unit, this collects its enabled auto skill, its accessory's main effect, the
		// optional second effect and every slot effect.
		foreach (var unit in puzzleController.UnitCtrl.CharacterUnits)
		{
			if (unit.Data.IsEnableAutoSkill)
			{
				var autoSkill = unit.Data.AutoSkill;
				SetStartEffectData(unit, autoSkill.EffectMaster);
			}

			if (unit.Data.Accessory != null)
			{
				var accessory = unit.Data.Accessory.MasterData;
				SetStartEffectData(unit, accessory.EffectMaster);
				if (accessory.EffectMaster2 != null)
				{
					SetStartEffectData(unit, accessory.EffectMaster2);
				}

				foreach(AccessoryEffect ef  in unit.Data.Accessory.slot_effects )
				{
					SetStartEffectData(unit, ef.PassiveEffect);
				}
				
			}
		}
	}

	private void PlayEffect(long effectId, string soundEvent, List<QuestCharacterUnit> targets, float delay)
	{
		// The prefab path is resolved once, before scheduling, and captured by the delayed
		// closure.
		var effectUrl = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, effectId);

		TimeManager.Instance.Add(delay, delegate {
			SoundManager.Instance.PostEvent(soundEvent);
			foreach (var target in targets)
			{
				// Each target gets its own effect instance at its bottom node.
				QuestEffectManager.Instance.Play(effectUrl, target.Nodes.Bottom, Vector3.zero, null, 0, true, true, true);
			}
		});
	}

	private void SetStartEffectData(QuestCharacterUnit unit, PassiveEffectMaster effectMaster)
	{
		// Targets are computed for every effect, but the timer case ignores them and applies to
		// all units.
		var targets = QuestCharacterAutoSkillCtrl.GetPassiveEffectTarget(unit, puzzleController.UnitCtrl.CharacterUnits, effectMaster);

		// Effect types not listed here create no entry and play nothing.
		switch (effectMaster.effect_type)
		{
		case PassiveCharacterEffect.atk_up:
		case PassiveCharacterEffect.atk_up_fixed:
		case PassiveCharacterEffect.atk_up_upper:
			SetTarget(FindEffectDataByEffectType(QuestStartEffectType.AttackUp), targets);
			break;

		case PassiveCharacterEffect.def_up:
		case PassiveCharacterEffect.def_up_upper:
            SetTarget(FindEffectDataByEffectType(QuestStartEffectType.DefenseUp), targets);
            break;

		case PassiveCharacterEffect.hp_up:
		case PassiveCharacterEffect.hp_up_fixed:
			SetTarget(FindEffectDataByEffectType(QuestStartEffectType.LifeUp), targets);
			break;

        case PassiveCharacterEffect.inc_optime:
			SetTarget(FindEffectDataByEffectType(QuestStartEffectType.TimerUp), puzzleController.UnitCtrl.CharacterUnits);
			break;
		}
	}

	private void SetTarget(QuestStartEffectData data, List<QuestCharacterUnit> targets)
	{
		foreach (var unit in targets)
		{
			// Deduplicates, so a unit hit by two attack-up sources still gets a single attack
			// effect.
			if (data.Targets.IndexOf(unit) == -1)
			{
				data.Targets.Add(unit);
			}
		}
	}

	/// <summary>
	/// Get-or-create: the first lookup of a type appends its entry, which fixes the playback order.
	/// </summary>
	private QuestStartEffectData FindEffectDataByEffectType(QuestStartEffectType type)
	{
		foreach (var data in effectDatas)
		{
			if (data.Type == type)
			{
				return data;
			}
		}

		var newData = new QuestStartEffectData(type);
		effectDatas.Add(newData);

		return newData;
	}

	private enum QuestStartEffectType
	{
		AttackUp,
		DefenseUp,
		TimerUp,
		LifeUp,
	}

	private class QuestStartEffectData
	{
		public QuestStartEffectData(QuestStartEffectType type)
		{
			this.Targets = new List<QuestCharacterUnit>();
			this.Type = type;
		}

		public QuestStartEffectType Type { get; set; }

		public List<QuestCharacterUnit> Targets { get; set; }
	}
}
