/*
 * Plays the quest-map unlock sequence as a state machine whose Enter methods chain to the next
 * state from timers, effects, character moves and toast callbacks. After the initial wait it picks
 * the first pending kind in the order normal stage, co-op stage, difficulty, area. A stage unlock
 * runs the stage effect, the character move, then co-op unlocks with the area clear bonus, then
 * the difficulty toast. That toast leads to the clear-limit scene, the world map for an area
 * unlock, or End. End hides the mask, runs the one-shot Callback, clears the effect manager and
 * drops IsPlayingEffect.
 */
using Jalvezo.Common;
using System;
using System.Collections.Generic;

public class UnlockStageEffect : BaseUnlockedQuestEffect
{
    private StateMachine<State> state;
    private QuestMapView view;
    private Peldaria.QuestAreaResponse questArea;
    private QuestMapEffectManager unlockedQuest;
    private UnityEngine.GameObject mask;
    private CharacterStageMove characterStageMove;
    private AreaAndMissionClearBonusEffectController bonusController;
    private Peldaria.SpecialAreaKind specialAreaKind;
    private static readonly string DifficultyReleasePrefab = "Default/Prefabs/UI/QuestMap/DifficultyRelease";

    /// <summary>
    /// EndEnter invokes this once and then sets it to null, so a later End does not repeat it;
    /// assign it before starting.
    /// </summary>
    public System.Action Callback;

    public UnlockStageEffect(QuestMapView view, Peldaria.QuestAreaResponse questArea, UnityEngine.GameObject mask, CharacterStageMove characterStageMove, AreaAndMissionClearBonusEffectController bonusController, Peldaria.SpecialAreaKind specialAreaKind)
    {
        this.view = view;
        this.questArea = questArea;
        this.mask = mask;
        this.characterStageMove = characterStageMove;
        this.bonusController = bonusController;
        this.specialAreaKind = specialAreaKind;

        this.unlockedQuest = QuestMapEffectManager.Instance;
        this.state = new StateMachine<State>(); ;
        this.state.AddState(State.Wait, WaitEnter, null, null);
        this.state.AddState(State.UnlockArea, UnlockAreaEnter, null, null);
        this.state.AddState(State.UnlockStage, UnlockStageEnter, null, null);
        this.state.AddState(State.CharaMove, MoveCharaEnter, null, null);
        this.state.AddState(State.UnlockMultiStage, UnlockMultiStageEnter, null, null);
        this.state.AddState(State.UnlockDifficulty, UnlockDifficultyEnter, null, null);
        this.state.AddState(State.QuestClearLimit, QuestClearLimitEnter, null, null);
        this.state.AddState(State.MissionAreaClear, MissionAreaClearEnter, null, null);
        this.state.AddState(State.End, EndEnter, null, null);
    }

    public bool IsPlayingEffect { get; private set; }

    public void StartUnlockEvent()
    {
        // Any one pending unlock starts the sequence at Wait; otherwise End still resets the
        // manager and runs Callback.
        if (unlockedQuest.IsAreaUnlocked
            || this.unlockedQuest.IsNormalStageUnlocked
            || this.unlockedQuest.IsDifficultyUnlocked
            || this.unlockedQuest.IsMultiUnlocked)
        {
            this.state.SetState(State.Wait);
        }
        else
        {
            // 常設ステージ解放演出がスキップされてしまった場合
            // チュートリアル直後などに得られた常設ステージIDの進捗が次回ロビーまで保存されていない場合を想定
            this.state.SetState(State.End);
        }
    }

    /// <summary>
    /// Called when the fade back from the clear-limit scene ends; it is ignored unless a sequence
    /// is running and otherwise finishes at End.
    /// </summary>
    public void OnEndFadeBackFromClearLimit()
    {
        if (!this.IsPlayingEffect)
        {
            return;
        }

        // この後解放演出が再生されるステージがなければ、終了
        this.state.SetState(State.End);
    }

    private void WaitEnter()
    {
        mask.SetActive(true);

        var timeManager = TimeManager.Instance;
        timeManager.Add(InitialWaitTime, () =>
        {
            // The first matching flag wins: with both a normal stage and a difficulty unlocked,
            // the stage path runs first and reaches the difficulty step later through
            // UnlockMultiStage.
            if (this.unlockedQuest.IsNormalStageUnlocked)
            {
                // ステージ解放
                this.state.SetState(State.UnlockStage);
            }
            else if (this.unlockedQuest.IsMultiUnlocked)
            {
                // 協力マルチステージ解放
                this.state.SetState(State.UnlockMultiStage);
            }
            else if (this.unlockedQuest.IsDifficultyUnlocked)
            {
                // 難易度
                this.state.SetState(State.UnlockDifficulty);
            }
			else if (this.unlockedQuest.IsAreaUnlocked)
			{
				// 御遷移演出(ワールドマップ)。サーバとクライアントのステージIDリストの差分チェック後のハンドリングになるので、必ず実行されるフェイズ内
				this.state.SetState(State.UnlockArea);
			}
		});

        this.IsPlayingEffect = true;
    }

    private void UnlockAreaEnter() 
    {
		var sceneParams = new WorldMapSceneController.WorldMapSceneParams(specialAreaKind);
		// Leaves for the world map scene with the special area kind; this object sets no further
		// state, and that scene starts its own area unlock effect after its fade.
		SceneManager.GotoSceneWithMenuSetAsync(SceneName.WorldMap, sceneParams); 
    }

    private void UnlockStageEnter()
    {
        StageButtonController unlockedStage = this.view.StagesController.UnlockedStageButton;
        this.StartStageUnlockEffect(unlockedStage, () =>
        {
            this.state.SetState(State.CharaMove);
        });
    }

    private void MoveCharaEnter()
    {
        // The character walks from the current quest stage to the newly unlocked button, and on
        // arrival the co-op step runs even when nothing co-op was unlocked.
        var to = this.view.StagesController.UnlockedStageButton.ID;
        var from = CurrentQuest.Instance.StageId;
        var buttons = this.view.StagesController.StageButtons;
        this.unlockedQuest.Update(this.unlockedQuest.UnlockedAreaId, this.unlockedQuest.UnlockedDifficulty);

        characterStageMove.StartMove(to, from, questArea, () =>
        {
            // コールバック
            this.state.SetState(State.UnlockMultiStage);
        });
    }

    private void UnlockMultiStageEnter()
    {
        List<StageButtonController> unlockedMultiButtons = this.view.StagesController.UnlockedMultiButtons;

        // With no co-op unlocks the area clear bonus is skipped and the sequence goes on to the
        // difficulty or area step.
        if (unlockedMultiButtons == null || unlockedMultiButtons.Count <= 0)
        {
            // A difficulty unlock goes to UnlockDifficulty. With no unlock left at all it also
            // goes to UnlockDifficulty, which then goes to End. Only an area unlock without a
            // difficulty unlock goes straight to UnlockArea.
            this.state.SetState(this.unlockedQuest.IsDifficultyUnlocked || !this.unlockedQuest.IsAreaUnlocked ? State.UnlockDifficulty : State.UnlockArea);
            return;
        }

        // Every toast callback below captures this one counter; with three buttons it reaches 0 on
        // the third close, whichever toast closes last.
        int remainingToasts = unlockedMultiButtons.Count;
        for (int i = 0; i < unlockedMultiButtons.Count; ++i)
        {
            // MissionAreaClear is entered once, after every button's toast has closed.
            StartStageUnlockEffect(unlockedMultiButtons[i], () =>
            {
                // 協力募集教習所が開放されました！
                var toast = Toast.Open(Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.QuestPrior.MultiRelease), () =>
                {
                    if (--remainingToasts == 0)
                    {
                        this.state.SetState(State.MissionAreaClear);
                    }
                });
            });
        }
    }

    private void MissionAreaClearEnter() 
    {
        // The bonus always hands on to UnlockDifficulty, which goes to End when no difficulty was
        // unlocked.
        this.bonusController.Play(AreaAndMissionClearBonusEffectController.ClearType.AreaClear, () =>
        {
            this.state.SetState(State.UnlockDifficulty);
        });
    }
    
    private void UnlockDifficultyEnter()
    {
        if (this.unlockedQuest.IsDifficultyUnlocked)
        {
			Action<UnityEngine.GameObject> initialize_action = new Action<UnityEngine.GameObject>((UnityEngine.GameObject go) =>
			{
				// Runs on the spawned toast object, filling the release panel with the unlocked
				// difficulty and area and playing the chime; .Value relies on the
				// IsDifficultyUnlocked check above.
				go.GetComponent<DifficultyRelease>().Init(this.unlockedQuest.UnlockedDifficulty.Value, this.questArea);
				SoundManager.Instance.PostEvent(SoundEvents.Se.QuestMap.PlayMapPopDifficulty);
			});

			Action first_action = new Action(() =>
			{
				// Runs when the toast closes; the last playable area goes to the clear-limit step,
				// which takes precedence over a pending area unlock.
				if (CurrentQuest.Instance.AreaId == QuestClearLimitController.MaxPlayableAreaId)
				{
					this.state.SetState(State.QuestClearLimit);
				}
				else if (QuestMapEffectManager.Instance.IsAreaUnlocked)
				{
					this.state.SetState(State.UnlockArea);
				}
				else
				{
					this.state.SetState(State.End);
				}
			});

            // 難易度ハードが解放されました！
            var toast = Toast.Open(DifficultyReleasePrefab, initialize_action, first_action);
        }
        else
        {
            this.state.SetState(State.End);
        }
    }

    private void QuestClearLimitEnter()
    {
        // The clear-limit scene opens only on normal difficulty, and the sequence then waits for
        // OnEndFadeBackFromClearLimit to reach End.
        if (CurrentQuest.Instance.Difficulty == Peldaria.DifficultyCode.normal)
        {
            SceneManager.OpenModalScene(SceneName.QuestClearLimit, null);
        }
        else
        {
            this.state.SetState(State.End);
        }
    }

    private void EndEnter()
    {
        this.mask.SetActive(false);

        if (this.Callback != null)
        {
            this.Callback();
            this.Callback = null;
        }

        // エフェクト管理クラスの中身を破棄
        this.unlockedQuest.Update(null);

        this.IsPlayingEffect = false;
    }
}
