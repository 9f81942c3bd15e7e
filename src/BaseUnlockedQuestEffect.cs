/*
 * Base class for quest-map unlock sequences: it holds the step enum, the timing constants and four
 * effect helpers. Each helper plays an effect prefab through the effect manager. After a fixed
 * delay it shows or hides the target, so the change lands partway through the effect. Each helper
 * passes onEffectEnd to the effect manager, so a subclass can start its next step from that
 * callback. Sounds play for the area, stage and disappear effects, but not for the appear effect.
 */
using UnityEngine;
using Jalvezo.Common;
using System;

public class BaseUnlockedQuestEffect
{
	protected enum State
	{
		None,
		Wait,
		UnlockArea,
		UnlockStage,
		CharaDisappear,
		CharaAppear,
		CharaMove,
		UnlockMultiStage,
		UnlockDifficulty,
		GoToNewArea,
		QuestClearLimit,
		MissionAreaClear,
		End
	}

	/// <summary>
	/// Delays in seconds. The last four set how long after the effect starts the unlocked object or
	/// the character is shown or hidden.
	/// </summary>
	protected static readonly float InitialWaitTime = 1.0f;
	protected static readonly float UnlockAreaWaitTime = 4.05f;
	protected static readonly float UnlockStageWaitTime = 0.15f;
	protected static readonly float CharaDisappearWaitTime = 0.1f;
	protected static readonly float CharaAppearWaitTime = 0.45f;

	protected static readonly string AreaUnlockEffectPath = "Default/Effects/Prefabs/Home/QuestMap/2170101030/2170101030";
	protected static readonly string StageUnlockEffectPath = "Default/Effects/Prefabs/Home/QuestMap/2170101020/2170101020";
	protected static readonly string CharaDisappearEffectPath = "Default/Effects/Prefabs/Home/QuestMap/2170101040/2170101040";
	protected static readonly string CharaAppearEffectPath = "Default/Effects/Prefabs/Home/QuestMap/2170101050/2170101050";

	/// <summary>
	/// Offset for the stage effect relative to the stage button.
	/// </summary>
	private static readonly Vector3 UnlockStagePosition = new Vector3(-1, 0, 0);

	protected void StartAreaUnlockEffect(AreaMapController unlockedArea, GameObject effectContainer, System.Action onEffectEnd)
	{
		EffectManager.Instance.Play(AreaUnlockEffectPath, effectContainer, onEffectEnd);
		SoundManager.Instance.PostEvent(SoundEvents.Se.QuestMap.PlayMapOpenArea);

		// エフェクト演出のために遅らせたい
		TimeManager.Instance.Add(UnlockAreaWaitTime, () => {
			// Scheduled on TimeManager, separately from onEffectEnd, so the tile unlocks on this
			// timer whenever the effect itself ends.
			unlockedArea.SetEnable(true);
		});
	}

	protected void StartStageUnlockEffect(StageButtonController unlockedStage, Action onEffectEnd)
	{
		EffectManager.Instance.Play(StageUnlockEffectPath, unlockedStage.gameObject, UnlockStagePosition, onEffectEnd);
		SoundManager.Instance.PostEvent(SoundEvents.Se.QuestMap.PlayMapOpenStage);

		// エフェクト演出のために遅らせたい
		TimeManager.Instance.Add(UnlockStageWaitTime, () => {
			unlockedStage.SetEnable(true);
		});
	}

	protected void StartCharaDisappearEffect(GameObject modelContainer, GameObject effectContainer, System.Action onEffectEnd)
	{
		EffectManager.Instance.Play(CharaDisappearEffectPath, effectContainer, onEffectEnd);
		SoundManager.Instance.PostEvent(SoundEvents.Se.QuestMap.PlayMapCharaWarp);

		TimeManager.Instance.Add(CharaDisappearWaitTime, () => {
			modelContainer.SetActive(false);
		});
	}

	protected void StartCharaAppearEffect(GameObject modelContainer, GameObject effectContainer, System.Action onEffectEnd)
	{
		EffectManager.Instance.Play(CharaAppearEffectPath, effectContainer, onEffectEnd);

		TimeManager.Instance.Add(CharaAppearWaitTime, () => {
			modelContainer.SetActive(true);
		});
	}
}
