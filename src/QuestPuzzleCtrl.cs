/*
 * Runs the puzzle-battle loop of a quest stage. In each player turn the operating unit is dragged
 * across panels and chained into other units, then the party attacks, the enemies act, and the
 * next turn begins. Touches come in through Update and become PanelSelect, PanelMove,
 * PanelMoveBack or Chain calls. The turn ends in StartAttack or StartAttackAuto, which start a
 * callback chain: chain effects, AttackAll, OnCharacterActionAllEnd, CharacterActionEnd, the enemy
 * phase polled by UpdateEnemyTurn, EnemyActionEnd, and then ReadyToNextTurn. Pause, currentUnit,
 * currentPanel, currentUnitColorType and isManaburst are shared by every step, and Initialize must
 * run before StartPuzzle because it caches the timer and damage managers.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;
using Jackpot;

/// <summary>
/// Start seeds the random sources and builds the chain effect manager, and Update drives each
/// frame. Most turn steps are virtual, so a derived controller can replace a single step without
/// rewriting the loop.
/// </summary>
public class QuestPuzzleCtrl : MonoBehaviour
{
    // パーツ
    [SerializeField] protected QuestUnitCtrl unitCtrl;
    [SerializeField] protected QuestEnemyUnitCtrl enemyCtrl;
    [SerializeField] protected QuestPanelCtrl panelCtrl;
    [SerializeField] protected QuestUICtrl uiCtrl;
    [SerializeField] protected QuestStageCtrl stageCtrl;    // マナバーストのスタート・終了、報酬アイテム

    [SerializeField] protected Camera unitCamera;
    [SerializeField] protected GameObject background; // 背景はキャラと同じレイヤーに乗せる

    /// <summary>
    /// Update stops drag handling while this is true. It is raised during wave start, chains,
    /// rotations, attacks, clears and death. PauseTime and OnPanelRotationFinish restore it from
    /// isPlayerInputPhase rather than simply clearing it.
    /// </summary>
    public bool Pause { get; set; }    // パズル操作以外に引っかかったとき

    /// <summary>
    /// Set by StartPuzzle and LoadProgress. Compared with maxWave to choose boss music and to skip
    /// the panel-hide sound on the final wave.
    /// </summary>
    private int wave;
    private int maxWave; // 最大ウェーブ数

    private bool isManaburst;   // マナバースト発動中
    /// <summary>
    /// Becomes true when a press lands on the operating unit's panel and false on release or in
    /// ResetTurnInfo. While it is set, Update tracks the finger for moves and chains.
    /// </summary>
    private bool isInput;   // 入力あり
    /// <summary>
    /// Set on press and cleared once the unit actually moves. If it is still set when the finger is
    /// released, Update treats the press as a tap and rotates the panel.
    /// </summary>
    private bool isTouchToRoutation;    // タップで回転フラグ

    /// <summary>
    /// Set by PanelMove and Chain. While it is true, IsAutoAttack is false. If StartPuzzle or
    /// Revival find it set, they call RotateTurn first so that the next operating unit takes the
    /// turn.
    /// </summary>
    protected bool isMovedFromTurnStart;
    private bool isEnableWaitEnemyAction;   // 連鎖全終了時に敵が攻撃を行う
    private bool isEnableWaitCharacterAction;   // 敵の攻撃終了時にキャラクターが攻撃を行う
    /// <summary>
    /// True from ReadyToNextTurn until ResetTurnInfo. PauseTime and OnPanelRotationFinish set Pause
    /// to its negation, so a timed pause never unlocks input outside the player's turn.
    /// </summary>
    private bool isPlayerInputPhase;
    /// <summary>
    /// Guards against a second rotation starting before OnPanelRotationFinish has cleared it. It
    /// also lets CanTargetEnemy stay true while Pause is held by a rotation.
    /// </summary>
    private bool isRotation;

    /// <summary>
    /// While this is true, Update skips all input work and calls UpdateEnemyTurn each frame.
    /// </summary>
    protected bool isEnemyTurn;   // ターン進行中

    public bool IsInput { get { return isInput; } }

    protected static readonly float CharacterMovingTimeByInput = 0.2f;     // 入力されたときのキャラ移動速度
    /// <summary>
    /// Seconds after the first turn becomes ready before the battle-start voice plays and the turn
    /// thumbnail refreshes.
    /// </summary>
    private static readonly float StartUpdateThumbnailDelay = 0.5f;
    /// <summary>
    /// ShowValidChainEffect adds the appeal effect to chainable units once ChainCounter reaches
    /// this value. For example, the 3rd chain shows none and the 4th shows it.
    /// </summary>
    private static readonly int ApealChainEffectBorder = 4;
    /// <summary>
    /// Seconds between the skill cut-in and the unit's skill voice in InvokeSkill.
    /// </summary>
    private static readonly float SkillVoiceDelay = 0.35f;

    public int Wave { get { return wave; } }
    public int MaxWave { get { return maxWave; } }

    public bool IsEnableWaitEnemyAction
    {
        get { return isEnableWaitEnemyAction; }
        set { isEnableWaitEnemyAction = value; }
    }
    public bool IsEnableWaitCharacterAction
    {
        get { return isEnableWaitCharacterAction; }
        set { isEnableWaitCharacterAction = value; }
    }

    public QuestEnemyGroupMaster EnemyGroupMaster { get; set; }
    public QuestUnitCtrl UnitCtrl { get { return unitCtrl; } set { unitCtrl = value; } }
    public QuestEnemyUnitCtrl EnemyCtrl { get { return enemyCtrl; } set { enemyCtrl = value; } }
    public QuestPanelCtrl PanelCtrl { get { return panelCtrl; } set { panelCtrl = value; } }
    public QuestUICtrl UICtrl { get { return uiCtrl; } set { uiCtrl = value; } }

    /// <summary> 
    /// パネルの回転の許可 
    /// </summary>
    public bool EnabledPanelRotation
    {
        get { return enabledPanelRotation; }
        set { enabledPanelRotation = value; }
    }
    private bool enabledPanelRotation = true;

    /// <summary> 
    /// 強攻ボタンの許可 
    /// </summary>
    public bool EnabledForceAttack
    {
        get { return enabledForceAttack; }
        set { enabledForceAttack = value; }
    }
    private bool enabledForceAttack = true;

    /// <summary> 
    /// 制限時間の許可 
    /// </summary>
    public bool EnabledTimer
    {
        get { return enabledTimer; }
        set { enabledTimer = value; }
    }
    private bool enabledTimer = true;

    /// <summary> 
    /// 移動の許可 
    /// </summary>
    public bool EnabledMove
    {
        get { return enabledMove; }
        set { enabledMove = value; }
    }
    private bool enabledMove = true;

    /// <summary> 
    /// 連鎖の許可 
    /// </summary>
    public bool EnabledChain
    {
        get { return enabledChain; }
        set { enabledChain = value; }
    }
    private bool enabledChain = true;

    /// <summary> 
    /// マナバーストの許可 
    /// </summary>
    public bool EnabledManaburst
    {
        get { return enabledManaburst; }
        set { enabledManaburst = value; }
    }
    private bool enabledManaburst = true;

    /// <summary> 
    /// 敵のカーソルの許可 
    /// </summary>
    public bool EnabledTargetEnemy
    {
        get { return enabledTargetEnemy; }
        set { enabledTargetEnemy = value; }
    }
    private bool enabledTargetEnemy = true;

    /// <summary> 
    /// アクションスキルの許可 
    /// </summary>
    public bool EnabledActionSkill
    {
        get { return enabledActionSkill; }
        set { enabledActionSkill = value; }
    }
    private bool enabledActionSkill = true;

    /// <summary> 
    /// 連鎖アシストの許可 
    /// </summary>
    public bool EnabledChainAssist
    {
        get { return enabledChainAssist; }
        set { enabledChainAssist = value; }
    }
    private bool enabledChainAssist = true;

    public Camera UnitCamera
    {
        get { return unitCamera; }
    }

    /// <summary>
    /// The manaburst check is added on top of CanTargetEnemy, so skills are blocked during a
    /// manaburst even when targeting is allowed.
    /// </summary>
    public virtual bool CanUseSkill
    {
        get { return CanTargetEnemy && !isManaburst; }
    }

    public bool CanTargetEnemy
    {
        get
        {
            // True only when input is free or a rotation holds the pause, no chain has started
            // (ChainCounter 1, total counter at or below 0), the timer has not started, and the
            // current wave still has a living enemy. In practice this means the start of a turn,
            // before any drag.
            return (!Pause || isRotation)
                && (QuestChainManager.Instance.ChainCounter == 1
                && QuestChainManager.Instance.GetTotalCounter <= 0 && !timerManager.IsTimerStart)
                && !enemyCtrl.IsAllDeadCurrentWave;
        }
    }

    public bool CanPressPauseButton
    {
        get
        {
            return CanTargetEnemy;
        }
    }

    public bool CanInvokeManaburst
    {
        get
        {
            // The manaburst gauge must reach 1.0. For example, 0.99 is refused even when
            // CanTargetEnemy is true.
            return CanTargetEnemy && 1f <= QuestChainManager.Instance.ManaburstValue;
        }
    }

    protected virtual bool IsShowForceAttack
    {
        // The force-attack button is enabled only when the UI does not already report it enabled,
        // so MovePanelExistCheck does not re-enable it on every move.
        get { return !uiCtrl.IsEnableForceAttack; }
    }

    /// <summary>
    /// Auto attack fires only when the auto toggle is on, input is not paused, and the operating
    /// unit has not moved or chained this turn.
    /// </summary>
    protected virtual bool IsAutoAttack
    { get { return isAutoAttack && !Pause && !isMovedFromTurnStart; } }

    protected int AutoAttackPercent
    {
        // The rank and operation values are added into a percentage. StartAttackAuto adds a buff
        // and divides by 100, so a sum of 120 gives a rate of 1.2.
        get { return Jalvezo.Common.User.Instance.PersonInfo.AutoAttackRankValue + Jalvezo.Common.User.Instance.PersonInfo.AutoAttackOperationValue; }
    }   // オート時の倍率取得

    protected bool isAutoAttack;

    /// <summary>
    /// These bodies are empty here, but StartPuzzle and ClearInCurrentWave still call them at wave
    /// start and wave clear.
    /// </summary>
    public void FadeInBackground() { }
    public void FadeOutBackground() { }
    // パーツ初期化
    public virtual void Initialize(QuestStageStartInfo startInfo, List<QuestCharacterUnit> party, List<List<QuestEnemyUnit>> enemies, int maxWave)
    {
        // プレイ中の基本データ
        this.maxWave = maxWave;

        // キャラ情報表示
        InvokeAutoSkill(party, startInfo.boost);

        // Auto skills are applied to the party before the character info UI is built from it.
        uiCtrl.InstantiateCharacterInfos(party);

        // キャラ位置初期化
        unitCtrl.Initialize(party, this);
        unitCtrl.InitTalkCharacterId();
        // These subscriptions use +=, so each Initialize call adds another handler to the unit,
        // enemy, panel and timer events.
        unitCtrl.MoveToPanelHandler += OnMoveUnitToNextPanel;
        unitCtrl.PlayerDeathHandler += OnPlayerDeath;

        // 敵ユニットの待ち、通常攻撃、怒りゲージの開始
        enemyCtrl.ActionFinishHandler += OnFinishEnemyAction;
        panelCtrl.RotationFinishHandler += OnPanelRotationFinish;

        // 強攻ボタン
        uiCtrl.SetForceAttackEvent(() =>
        {
            // The force-attack button ends the player's operation immediately, the same as a
            // timer-up.
            StartAttack();   // 連鎖スタート
        });
        uiCtrl.DisableForceAttack();

        // オートボタン
        uiCtrl.SetAutoButtonChangeEvent((bool state) =>
        {
            isAutoAttack = state;
            // Turning auto on starts an attack at once only when IsAutoAttack allows it. Otherwise
            // CheckReadyAutoAttack picks it up at the next ReadyToNextTurn.
            if (IsAutoAttack)
            {
                StartAttackAuto();   // 連鎖スタート
            }
        });

        // 敵ユニット表示
        enemyCtrl.PrevCreateEnemy(this, enemies, startInfo.enemy_drop);
        // Boss name animation is taken from the stage start info; enemies were created just above
        // from the wave lists and drop data.
        enemyCtrl.IsShowBossName = startInfo.boss_name_animation;

        // 初回必要コンポーネント取得
        timerManager = QuestTimeManager.Instance;
        // A timer expiry starts the attack just like the force-attack button. The cached
        // timerManager and damageManager are used by StartPuzzle, chains and attacks afterwards.
        timerManager.TimeupHandler += OnTimerup;
        damageManager = QuestDamageManager.Instance;
        // Gauge changes update the manaburst UI. LoadProgress removes this handler for a moment
        // and then restores it.
        QuestChainManager.Instance.SetManaBurstValueChangeEvent(uiCtrl.UpdateManaburstStatus);

        // The action-skill and enemy-action singletons receive the same part controllers this
        // class uses, so both act on the same units and panels.
        QuestCharacterActionSkillCtrl.Instance.Init(UnitCtrl, PanelCtrl);
        QuestEnemyActionCtrl.Instance.Init(UnitCtrl, UICtrl, EnemyCtrl, PanelCtrl);
    }

    /// <summary>
    /// Runs after each enemy action. Counter skills resolve first. Then the wave is cleared if
    /// every enemy is dead, or IsInvokeNext is set so that UpdateEnemyTurn picks the next enemy on
    /// a later frame.
    /// </summary>
    private void OnFinishEnemyAction()
    {
        unitCtrl.InvokeCounterSkill(() =>
        {
            if (enemyCtrl.IsAllDeadCurrentWave)
            {
                ClearInCurrentWave();
            }
            else
            {
                enemyCtrl.IsInvokeNext = true;
            }
        });
    }

    // INFO: オートスキルなど
    public virtual void InvokeAutoSkill(List<QuestCharacterUnit> party, List<QuestBoost> boosts)
    {
        // No third argument is passed to the auto-skill controller here; derived controllers can
        // override this step.
        QuestCharacterAutoSkillCtrl.Instance.InvokeAutoSkill(party, boosts, null);
    }

    // パーツ作成
    public void StartQuestPart()
    {
        // Starts ambient sound and normal music, initializes the UI, and plays the run animation
        // for all units before the first wave arrives.
        QuestSoundManager.Instance.PlayAmbient();
        QuestSoundManager.Instance.PlayNormalBgm();

        uiCtrl.Init();
        unitCtrl.RunAnimationAll(true);
    }

    // パネル作成
    public void CreatePanels()
    {
        // Panels are built hidden, and unit anchors come from their positions. StartPuzzle makes
        // them visible once units reach their places.
        panelCtrl.RenderAllInvisible();
        UnitCtrl.CreateAnchor(panelCtrl.Positions);
    }

    /// <summary>
    /// Prepares a wave. It resets the damage and chain managers, locks input, brings in the
    /// enemies, and after the units walk to their default positions, either starts a preemptive
    /// enemy turn or readies the first player turn.
    /// </summary>
    public void StartPuzzle(int wave)
    {
        // A unit that moved before the previous wave ended had its turn, so the turn order
        // advances before this wave starts.
        if (isMovedFromTurnStart)
        {
            UnitCtrl.RotateTurn();
        }

        SoundManager.Instance.PostEvent(Se.Quest.System.RunMute);

        SoundBankManager.UnloadQuestUIConversion();

        this.wave = wave;

        // The current turn character becomes the operating unit before the chain and damage state
        // are reset below.
        UnitCtrl.GetCurrentTurnCharacter().IsOperation = true;

        // データ更新
        UnitCtrl.InitializeGetPanelInfo();

        damageManager.Init();
        QuestChainManager.Instance.Init();

        uiCtrl.DisableForceAttack();

        // 操作不可能状態に・・・、、
        Pause = true;

        // Clears any leftover press so that a drag from the previous wave cannot carry over.
        isInput = false;

        FadeInBackground();

        uiCtrl.GetDropUIWorldPosition();

        // Only the final wave switches to boss music. ClearInCurrentWave stops it again.
        if (wave == maxWave)
        {
            QuestSoundManager.Instance.PlayBossBgm();
        }

        // The callback receives whether an enemy in this wave acts first. Panel colors follow the
        // party's character types before the panels are shown.
        EnemyCtrl.ArrivalEnemy(wave,
            (isExistPreemptive) =>
            {
                unitCtrl.MoveToDefaultPosition(wave, QuestConstantManager.MoveScalaNextWave, false, () =>
                {
                    QuestPanelUtil.SetPanelColorTypeFromCharacterTypes(UnitCtrl.CharacterUnits);
                    panelCtrl.VisibleAll();
                    SoundManager.Instance.PostEvent(Se.Quest.Common.PlayPanelShow);

                    // With a preemptive enemy, input stays paused and EnemyActionEnd later
                    // unpauses without rotating the turn. Otherwise the first player turn starts
                    // at once.
                    if (isExistPreemptive)
                    {
                        BeginPreemptiveEnemyTurn();
                    }
                    else
                    {
                        Pause = false;
                        ReadyToNextTurn();
                        // The battle voice and turn thumbnail refresh are delayed by
                        // StartUpdateThumbnailDelay after input unlocks.
                        TimeManager.Instance.Add(StartUpdateThumbnailDelay,
                            () =>
                            {
                                unitCtrl.PlayBeginBattleVoice();
                                uiCtrl.UpdateTurnThumbnail();
                            }
                        );
                    }
                });
            }
        );
    }

    // 次WAVE行かせる
    public void RunUnitNexWave(int wave)
    {
        // Sends the party running to the next wave and unloads the enemy sound bank. Once the
        // incoming wave number reaches maxWave, normal music and ambient stop.
        SoundManager.Instance.PostEvent(Se.Quest.System.RunUnmute);
        unitCtrl.RunAnimationAll(true);
        SoundBankManager.UnloadEnemy();
        if (wave >= maxWave)
        {
            QuestSoundManager.Instance.StopNormalBgm();
            QuestSoundManager.Instance.StopAmbient();
        }
        uiCtrl.SetThumbnailTurnViewDefaul();
    }

    /// <summary>
    /// Records remaining HP and computes the score before the status refresh and victory display.
    /// The victory cut-in is delayed by DelayVictoryCutin, but the handler runs immediately and
    /// does not wait for it.
    /// </summary>
    public virtual void Clear(System.Action handler)
    {
        QuestScoreManager.Instance.HpRemain(unitCtrl.HpRemain);
        QuestScoreManager.Instance.CalculateScore();

        // 経験値表示準備
        UnitCtrl.RefreshStatus();

        // クリア表示と演出
        UICtrl.Victory(true);
        QuestSoundManager.Instance.PlayClearBgm();

        // カットイン
        TimeManager.Instance.Add(QuestConstantManager.DelayVictoryCutin, () => { QuestEffectManager.Instance.CutinVictoryEffect(unitCtrl.CharacterUnits); });
        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Continues after a party wipe. It cancels auto, restores the UI and abnormal panels, resets
    /// the chain manager, plays revival effects, and after one second revives the units and readies
    /// a new player turn.
    /// </summary>
    public void Revival()
    {
        UICtrl.CancelAuto();
        uiCtrl.Revival();

        panelCtrl.RefreshAbnormalPanels();

        SoundManager.Instance.PostEvent(Se.Quest.Common.PlayRevival);

        QuestChainManager.Instance.Init();
        foreach (QuestCharacterUnit unit in unitCtrl.CharacterUnits)
        {
            QuestEffectManager.Instance.CharacterRevivalEffect(unit);
        }

        // The delayed part clears isEnemyTurn and Pause. It also rotates the turn if the operating
        // unit had already moved, the same rule StartPuzzle uses.
        TimeManager.Instance.Add(1f, () =>
        {
            QuestScoreManager.Instance.Continued();

            unitCtrl.Revival();
            isEnemyTurn = false;
            Pause = false;
            if (isMovedFromTurnStart)
            {
                UnitCtrl.RotateTurn();
            }
            ReadyToNextTurn();
        });
    }

    /// <summary>
    /// Restores the board after an action skill's cut-in. Units become visible, enemies leave the
    /// blackout, any held panel is released, the background is hidden, and the panel object is
    /// reactivated because InvokeSkill may have turned it off.
    /// </summary>
    public void OnSkillFinish()
    {
        foreach (QuestCharacterUnit unit in UnitCtrl.CharacterUnits)
        {
            unit.IsInvisible = false;
        }

        // フラッシュ表示
        QuestEffectManager.Instance.FlashEffect(unitCamera);

        SoundManager.Instance.PostEvent(Se.Quest.Player.PlaySkillFlash);

        // スキル使用後、各ステートを解除
        foreach (QuestEnemyUnit enemy in EnemyCtrl.Enemies)
        {
            enemy.IsBlackout = false;
        }

        if (currentPanel != null)
        {
            panelCtrl.CancelTouchedPanel(currentPanel);
            currentPanel = null;
        }

        // 背景透過
        background.SetActive(false);

        panelCtrl.gameObject.SetActive(true);

        ViewOnUnitTypeEffectToOparation();

        damageManager.UpdateJudgeHp();
    }

    /// <summary>
    /// Final step after a skill. It unpauses, clears the wave if the skill killed every enemy, and
    /// otherwise shows the operation marker again and starts an auto attack if allowed.
    /// </summary>
    public virtual void OnSkillOptionFinish()
    {
        // 削除
        SoundBankManager.UnloadSkill();

        Pause = false;

        if (enemyCtrl.IsAllDeadCurrentWave)
        {
            ClearInCurrentWave();
            return;
        }
        else
        {
            QuestOperationUnitMarkerController.Instance.Show();
        }

        if (IsAutoAttack)
        {
            StartAttackAuto();
        }
    }

    /// <summary>
    /// Releases a continuation parked by OnCharacterActionAllEnd or OnEnemyActionAllEnd. A second
    /// call does nothing because the field is cleared.
    /// </summary>
    public void ExecuteWaitProcess()
    {
        if (triggerWait != null)
        {
            triggerWait.IsExecute = true;
            triggerWait = null;
        }
    }
    /// <summary>
    /// Holds at most one parked continuation. Each new AddTrigger result replaces the previous one.
    /// </summary>
    private TriggerWait triggerWait;

    #region データの保存と読み込み
    /// <summary>
    /// Stores per-unit data in CharacterUnits order, together with skill counts, current HP, the
    /// manaburst gauge, the turn character index and the timer status. LoadProgress reads units
    /// back by that same position.
    /// </summary>
    public void SaveProgressData()
    {
        List<QuestUnitData> list = new List<QuestUnitData>();
        foreach (QuestCharacterUnit unit in UnitCtrl.CharacterUnits)
        {
            list.Add((QuestUnitData)unit.Data);
        }

        var saveData = new Jalvezo.Quest.SaveData(list, uiCtrl.GetSkillCount(),
            damageManager.BattleInfo.CurrentHP,
            QuestChainManager.Instance.ManaburstValue,
            unitCtrl.GetCurrentTurnCharacterIndex(),
            QuestTimeManager.Instance.TimerStatus);
        saveData.Save();
    }

    /// <summary>
    /// Restores a saved mid-wave state onto units, UI, gauge, HP, timer and turn order. A load that
    /// throws or returns nothing sends the player back to the title and deletes the resume key.
    /// </summary>
    public void LoadProgress(int wave)
    {
        this.wave = wave;
        Jalvezo.Quest.SaveData data = null;

        // After a caught exception, data stays null, so the null check below repeats the title
        // return and key removal and then exits.
        try
        {
            data = Jalvezo.Quest.SaveData.Load();
        }
        catch (System.Exception)
        {
            // ロードに失敗した場合はクエストを最初からやり直す
            SceneManager.GoBackTitle(-1);
            PlayerPrefsUtil.DeleteKey(PrefKey.QUEST_RESUME_DATA);
        }

        if (data == null)
        {
            SceneManager.GoBackTitle(-1);
            PlayerPrefsUtil.DeleteKey(PrefKey.QUEST_RESUME_DATA);
            return;
        }

        // A save taken before the wave started has nothing to apply, so only the wave number is
        // kept.
        if (data.IsBeforeQuest) { return; }   // ウェーブ最初だったらLoadしない

        // Saved entries map to CharacterUnits by index, so the saved list must not be longer than
        // the party.
        int index = 0;
        foreach (Jalvezo.Quest.UnitData unitStatus in data.UnitStatus)
        {
            QuestCharacterUnit unit = UnitCtrl.CharacterUnits[index];
            unit.Data.SetData(unitStatus);
            UICtrl.FindThumbnailByCharacterUnit(unit).SetSkillCount((int)unitStatus.SkillCount.Value);
            index++;
        }

        // ManaburstValueChangeだとスキルボタンが未取得でnullになる
        QuestChainManager.Instance.SetManaBurstValueChangeEvent(null);
        // The gauge is set while the change handler is detached, and the UI is then updated
        // directly.
        QuestChainManager.Instance.SetManaburst(data.Manaburst);
        UICtrl.DirectSetManaburstStatus(data.Manaburst);
        // 戻してあげる
        QuestChainManager.Instance.SetManaBurstValueChangeEvent(uiCtrl.UpdateManaburstStatus);

        // HP is restored as an integer from the saved value.
        var savedHp = data.Hp;
        QuestDamageManager.Instance.BattleInfo.CurrentHP = (int)savedHp.Value;

        QuestTimeManager.Instance.TimerStatus.turn = data.OperationTime.Turn;
        QuestTimeManager.Instance.TimerStatus.value = data.OperationTime.Value / 100f;

        // The saved operation character index selects who operates next.
        unitCtrl.InitOperationTurn((int)data.OperationCharacter.Value);
    }

    /// <summary>
    /// The gauge is zeroed whenever a manaburst could begin, even if InvokeManaBurst returned early
    /// because skills or manaburst were disabled.
    /// </summary>
    public void TutorialInvokeManaburst()
    {
        if (QuestChainManager.Instance.CanBeginManaBurst)
        {
            InvokeManaBurst();
            QuestChainManager.Instance.SetManaburst(0f);
        }
    }
    #endregion
    #region スキルを使わせる
    /// <summary>
    /// Uses the target list chosen for this unit's action skill by the unit controller.
    /// </summary>
    public void InvokeSkill(QuestCharacterUnit unit)
    {
        InvokeSkill(unit, UnitCtrl.GetActionSkillTarget(unit));
    }
    /// <summary>
    /// Requires the chain manager to allow a manaburst, none already running, skills usable, and
    /// the manaburst permission flag set.
    /// </summary>
    private void InvokeManaBurst()
    {
        if ((QuestChainManager.Instance.CanBeginManaBurst) && !isManaburst && CanUseSkill)
        {
            if (!enabledManaburst) { return; }
            InvokeManaburst(GetManaburstChangePanels());
        }
    }
    #endregion

    /// <summary>
    /// Keeps the panel controller's unit-to-panel mapping in step with unit moves.
    /// </summary>
    private void OnMoveUnitToNextPanel(QuestCharacterUnit unit, QuestPanelIndex index)
    {
        panelCtrl.SetUnitsIndex(unit, index);
    }

    // 制限時間が0になった
    private void OnTimerup()
    {
        // A timer expiry forces the attack exactly as the force-attack button does.
        StartAttack();   // 連鎖スタート
    }

    /// <summary>
    /// Locks input, hides arrows and assists, ends the current operation through ResetTurnInfo,
    /// stops panel scaling, and raises PlayerDeath for other listeners.
    /// </summary>
    private void OnPlayerDeath()
    {
        Pause = true;

        QuestArrowViewController.Instance.Hide();
        QuestAssistManager.Instance.HideAlmightyAssist();
        QuestAssistManager.Instance.HideRoutingAssist();

        ResetTurnInfo();
        CancelPanelScaling();
        QuestArrowViewController.Instance.Hide();

        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.PlayerDeath);
    }

    // キャラクター全員の行動終わった
    protected virtual void OnCharacterActionAllEnd()
    {
        // When waiting is enabled, CharacterActionEnd is parked until ExecuteWaitProcess runs it.
        // The AfterPlayerAttack event fires in either case.
        if (isEnableWaitEnemyAction)
        {
            triggerWait = TimeManager.Instance.AddTrigger(CharacterActionEnd, null);
        }
        else
        {
            CharacterActionEnd();
        }

        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.AfterPlayerAttack);
    }

    // 敵行動が終わった
    protected virtual void OnEnemyActionAllEnd()
    {
        // Same parking rule for the end of the enemy phase, controlled by
        // isEnableWaitCharacterAction.
        if (isEnableWaitCharacterAction)
        {
            triggerWait = TimeManager.Instance.AddTrigger(EnemyActionEnd, null);
        }
        else
        {
            EnemyActionEnd();
        }

        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.AfterEnemyAttack);
    }

    #region 連鎖
    /// <summary>
    /// A null panel is ignored, so callers may pass a unit's panel without checking it.
    /// </summary>
    protected virtual void PanelPopScale(QuestPanel panel)
    {
        if (panel == null) { return; }
        panel.PopScale();
    }

    protected void PanelPopScaleCancel(QuestPanel panel)
    {
        if (panel == null) { return; }
        panel.PopScaleCancel();
    }

    // マナバースト終了
    private void EndManaburst()
    {
        // Does nothing unless a manaburst is active. It then restores unit positions with a flash,
        // recolors panels from character types, reshuffles them, shows them, and unloads the fever
        // sound bank one second later.
        if (isManaburst)
        {
            isManaburst = false;
            stageCtrl.ManaburstFinish();

            unitCtrl.MoveToDefaultPositionWithFlash(unitCamera);
            QuestPanelUtil.SetPanelColorTypeFromCharacterTypes(UnitCtrl.CharacterUnits);
            PanelCtrl.ResufflePanelEndManaburst(false);

            panelCtrl.VisibleAll();
            SoundManager.Instance.PostEvent(Se.Quest.Common.PlayManaBurstEnd);

            TimeManager.Instance.Add(1f, () => { SoundBankManager.UnloadQuestUIFever(); });
        }
    }

    /// <summary>
    /// Ends a wave. Input locks and overlays clear, then after the enemy-death delay the stun state
    /// refreshes and the Clear event fires. Panels hide after a further DelayTimeOfClearWave.
    /// </summary>
    protected virtual void ClearInCurrentWave()
    {
        Pause = true;

        panelCtrl.CancellationAllBlackout();
        DismissAllOnUnitTypeEffect();

        if (wave == maxWave)
        {
            QuestSoundManager.Instance.StopBossBgm();
        }

        // Any large enemy in the list selects the large death delay and ends the search. Otherwise
        // the small delay applies, and an empty list leaves the delay at 0.
        float waitTime = 0;
        foreach (QuestEnemyUnit enemy in enemyCtrl.Enemies)
        {
            if (enemy.Data.ModelMaster.size == EnemySize.large)
            {
                waitTime = QuestConstantManager.DelayTimeOfLargeEnemyDeath;
                break;
            }
            waitTime = QuestConstantManager.DelayTimeOfSmallEnemyDeath;
        }

        TimeManager.Instance.Add(waitTime, () =>
        {
            TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfClearWave, () =>
            {
                panelCtrl.HideAll();

                // The panel-hide sound is skipped on the final wave.
                if (wave != maxWave)
                {
                    SoundManager.Instance.PostEvent(Se.Quest.Common.PlayPanelHide);
                }
            });
            UnitCtrl.RefreshStun();

            FadeOutBackground();
            QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.Clear);
        });
    }

    /// <summary>
    /// If input is free, it pauses for pauseTime seconds, then restores Pause from the input phase
    /// and runs the handler. If input is already paused, the handler runs at once and no extra
    /// pause is added.
    /// </summary>
    private void PauseTime(float pauseTime, System.Action handler)
    {
        if (!Pause)
        {
            Pause = true;
            TimeManager.Instance.Add(pauseTime, () =>
            {
                Pause = !isPlayerInputPhase;    // プレイヤーの操作前には解除しない
                if (handler != null)
                {
                    handler();
                }
            });
        }
        else if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Blocked panels refuse a move first. On turn 1, a unit whose touched panels are all almighty
    /// may enter any other color. Otherwise the panel color must be valid for the unit.
    /// </summary>
    private bool IsValidMove(QuestCharacterUnit unit, QuestPanel panel)
    {
        // 透明
        if (panel.PanelStateType.Equals(QuestPanelStateType.Jammer)) { return false; }

        // ターン開始時周りに連鎖可能な色がなかったら全部の点灯マップタイプに対して移動してよい
        if (unit.Data.Turn == 1 && panelCtrl.IsAllTouchedPanelsAlmighty())
        {
            return true;
        }
        // 現在ターンのキャラユニットの連鎖可能な属性
        if (unit.IsValidPanelType(panel.PanelColorType)) { return true; }

        return false;
    }

    /// <summary>
    /// These fields carry the live operation: the unit at the chain's head, the panel under the
    /// finger, and the color locked for that unit. Chain moves all three forward to the newly
    /// chained unit.
    /// </summary>
    protected QuestCharacterUnit currentUnit;       // ターン中に動かしている最新のキャラユニット
    private QuestDamageManager damageManager;       // 戦闘情報（主にHP)を管理
    protected QuestTimeManager timerManager;        // タイマー
    protected QuestPanel currentPanel;              // 現在操作中のパネル
    protected QuestPanelColorType currentUnitColorType; // 現在動かしているキャラユニットの属性

    /// <summary>
    /// Created in Start. Both attack paths pass their chain totals to it and continue in its
    /// completion callback.
    /// </summary>
    protected QuestChainEffectManager chainEffectManager;   // 攻撃流れの管理を集中化

    /// <summary>
    /// Applies the effect of an abnormal panel to the unit that stepped on it, then resets the
    /// panel's status so it fires only once.
    /// </summary>
    private void EffectAbnormalPanel(QuestPanel panel, QuestCharacterUnit unit)
    {
        if (!panel.IsKindOfAbnormalStatus) { return; }

        switch (panel.PanelStateType)
        {
            case QuestPanelStateType.Poison:
                {
                    UnitCtrl.InvokePoisonPanel(unit);
                }
                break;

            case QuestPanelStateType.Freeze:
                {
                    // A positive value from freezing pauses input for that many seconds. Zero or
                    // less leaves input as it is.
                    float pauseTime = UnitCtrl.InvokeFreezePanel(unit);
                    if (0f < pauseTime)
                    {
                        PauseTime(pauseTime, null);
                    }
                }
                break;

            case QuestPanelStateType.Burn:
                {
                    UnitCtrl.InvokeBurnPanel(unit);
                }
                break;

            case QuestPanelStateType.Dark:
                {
                    UnitCtrl.InvokeDarkPanel(unit);
                }
                break;
        }

        QuestPanelUtil.StatusReset(panel);
    }

    /// <summary>
    /// Begins a player turn. It picks the operating unit, resets its tracking, clears the previous
    /// unit's locked color and refreshes the panel effects around it, then starts the chain
    /// operation, raises StartPlayerTurn, and may launch an auto attack.
    /// </summary>
    protected virtual void ReadyToNextTurn()
    {
        QuestScoreManager.Instance.ProgressedTurn();

        // currentUnit ← 現在ターンを取得
        currentUnit = unitCtrl.GetCurrentTurnCharacter();
        // 1連鎖の状態を作る
        currentUnit.InitTraking();
        // Tracking is reset before the thumbnail update so the UI reflects a one-unit chain.
        uiCtrl.UpdateTurnThumbnail();

        isPlayerInputPhase = true;

        isMovedFromTurnStart = false;

        // A locked color from the unit's last operation is kept in currentUnitColorType before the
        // unit's own field is reset to None, so chains and auto attack can still use it.
        if (currentUnit.ValidPanelType != QuestPanelColorType.None)
        {
            currentUnitColorType = currentUnit.ValidPanelType;
        }

        currentUnit.IsOperation = true;

        // すべてのキャラユニットの連鎖可能属性情報を削除したパネル属性削除
        foreach (QuestCharacterUnit unit in unitCtrl.CharacterUnits)
        {
            // Non-operating units lose their type effect, and every unit's burn-panel counter
            // returns to 0 for the new turn.
            if (!unit.IsOperation)
            {
                unit.Panel.DismissOnUnitTypeEffect();
            }
            unit.Data.InvokeBurnPanelCount = 0;
        }

        currentUnit.ValidPanelType = QuestPanelColorType.None;
        QuestPanelUtil.RepopToPanelColorType(currentUnit.Panel, QuestPanelColorType.None);

        // 現在ターンのキャラユニットの連鎖可能属性の表示
        ViewOnUnitTypeEffect(currentUnit);

        panelCtrl.CancellationAllBlackout();

        // Runs only when no valid panel surrounds the starting unit. panels[0] is read without a
        // count check, so GetAroundPanels must return at least one panel here.
        if (!QuestPanelUtil.IsExistValidPanelAround(currentUnit, currentUnit.Panel))
        {
            List<QuestPanel> panels = QuestPanelUtil.GetAroundPanels(currentUnit.Panel);
            QuestPanelUtil.RepopToPanelColorType(panels[0], panels[0].PanelColorType);
        }

        QuestOperationUnitMarkerController.Instance.ShowFirstOperationCharacter(currentUnit);

        QuestChainManager.Instance.StartOperation(currentUnit);

        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.StartPlayerTurn);

        damageManager.UpdateJudgeHp();

        SoundBankManager.UnloadEnemyUnique();

        // The auto check runs after the operation has started, so an auto attack uses a fully
        // prepared turn.
        CheckReadyAutoAttack();

        // 連鎖可能なキャラのパネルを拡縮する
        ScalingPanelOnValidChainCharacter();
    }

    /// <summary>
    /// Virtual so derived controllers can change when auto attack starts at turn begin.
    /// </summary>
    protected virtual void CheckReadyAutoAttack()
    {
        if (IsAutoAttack)
        {
            StartAttackAuto();
        }
    }

    // 現在操作できるキャラParの表示をON
    private void ViewOnUnitTypeEffectToOparation()
    {
        // Operating units show their type effect, and other units on a panel have theirs
        // dismissed.
        foreach (QuestCharacterUnit unit in unitCtrl.CharacterUnits)
        {
            if (unit.IsOperation)
            {
                ViewOnUnitTypeEffect(unit);
            }
            else if (unit.Panel != null)
            {
                unit.Panel.DismissOnUnitTypeEffect();
            }
        }
    }

    /// <summary>
    /// The type effect is shown only while panel rotation is allowed.
    /// </summary>
    protected virtual void ViewOnUnitTypeEffect(QuestCharacterUnit unit)
    {
        if (!enabledPanelRotation)
        {
            return;
        }
        unit.Panel.ShowOnUnitTypeEffect(unit.ValidPanelType);
    }

    /// <summary>
    /// Units without a panel are skipped.
    /// </summary>
    private void DismissAllOnUnitTypeEffect()
    {
        foreach (QuestCharacterUnit unit in unitCtrl.CharacterUnits)
        {
            if (unit.Panel != null)
            {
                unit.Panel.DismissOnUnitTypeEffect();
            }
        }
    }

    /// <summary>
    /// Clears every panel's chain highlight and every unit's appeal effect, including units that
    /// cannot chain.
    /// </summary>
    private void DismissAllValidChainEffect()
    {
        foreach (QuestPanel panel in panelCtrl.Panels)
        {
            panel.DismissValidChainEffect();
            if (panel.OnUnit != null)
            {
                panel.OnUnit.DismissChainApealEffect();
            }
        }
    }

    /// <summary>
    /// Highlights units that can be chained into, excluding the chain head, and adds the appeal
    /// effect once the chain count reaches the border. Any other unit has both effects removed.
    /// </summary>
    private void ShowValidChainEffect()
    {
        foreach (QuestPanel panel in panelCtrl.Panels)
        {
            if (panel.OnUnit != null)
            {
                if (panel.OnUnit.IsValidChain && !panel.OnUnit.Equals(currentUnit))
                {
                    panel.ShowValidChainEffect();
                    if (ApealChainEffectBorder <= QuestChainManager.Instance.ChainCounter)
                    {
                        panel.OnUnit.ShowChainApealEffect();
                    }
                }
                else
                {
                    panel.DismissValidChainEffect();
                    panel.OnUnit.DismissChainApealEffect();
                }
            }
        }
    }

    /// <summary>
    /// The chain head is never blacked out. Other units are blacked out exactly when they cannot
    /// chain.
    /// </summary>
    private void ShowValidChainUnitEffect()
    {
        ShowValidChainEffect();

        foreach (QuestCharacterUnit unit in unitCtrl.CharacterUnits)
        {
            if (currentUnit.Equals(unit))
            {
                unit.IsBlackout = false;
            }
            else
            {
                unit.IsBlackout = !unit.IsValidChain;
            }
        }
    }

    /// <summary>
    /// Chainable units other than the operating one pulse their panel, and all others stop.
    /// </summary>
    private void ScalingPanelOnValidChainCharacter()
    {
        foreach (QuestCharacterUnit unit in UnitCtrl.CharacterUnits)
        {
            if (unit != currentUnit && unit.IsValidChain)
            {
                unit.Panel.Scaling(true);
            }
            else
            {
                unit.Panel.Scaling(false);
            }
        }
    }

    /// <summary>
    /// Every unit panel must be non-null here because Scaling is called without a check.
    /// </summary>
    private void CancelPanelScaling()
    {
        foreach (QuestCharacterUnit unit in UnitCtrl.CharacterUnits)
        {
            unit.Panel.Scaling(false);
        }
    }

    /// <summary>
    /// Interpolates the chain time bonus between the stage minimum and maximum. With a min count of
    /// 3 and a max of 7, a count of 5 gives weight 0.5 and the midpoint. Counts below the min give
    /// 0, and counts at or above the max give the stage maximum.
    /// </summary>
    private float GetAddTimeByChain(int panelCount)
    {
        // 基本時間加算しない（つかんだ時点)
        if (panelCount < QuestConstantManager.Instance.ChainAddTimeBasePanelCountMin)
        {
            return 0f;
        }

        // ステージ毎の最大加算時間
        float linearValue = Mathf.Min(1f, (float)(panelCount - QuestConstantManager.Instance.ChainAddTimeBasePanelCountMin) / (QuestConstantManager.Instance.ChainAddTimeBasePanelCountMax - QuestConstantManager.Instance.ChainAddTimeBasePanelCountMin));
        return QuestStagePanelTypeManager.Instance.ChainAddTimeMin * (1f - linearValue) + QuestStagePanelTypeManager.Instance.ChainAddTimeMax * linearValue;
    }


    /// <summary>
    /// 通常の連鎖
    /// </summary>
    private bool Chain(QuestPanel fromPanel, QuestPanel toPanel, int panelCount)
    {
        // Both panels need a unit, or nothing changes and the caller stops.
        QuestCharacterUnit fromUnit = fromPanel.OnUnit;
        QuestCharacterUnit toUnit = toPanel.OnUnit;
        if (fromUnit == null || toUnit == null)
        {
            return false;
        }

        // A chain counts as movement, which disables auto attack for the rest of the turn.
        isMovedFromTurnStart = true;

        // A unit that chained without ever moving has no locked color yet, so it and the target
        // panel take the current color.
        if (fromUnit.ValidPanelType.Equals(QuestPanelColorType.None))
        {
            fromUnit.ValidPanelType = currentUnitColorType;
            toPanel.PanelColorType = currentUnitColorType;
        }

        // The Chain event is raised after the chain pause, or at once if input was already paused.
        PauseTime(QuestConstantManager.PauseTimeOfChain, () => QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.Chain)); // 連鎖SE
        panelCtrl.RepopTouchedAllPanels(fromUnit, QuestChainManager.Instance.GetTotalCounter, isManaburst);
        unitCtrl.Chain(fromUnit, toUnit, panelCount);
        QuestChainManager.Instance.Chain(toUnit, isManaburst);
        uiCtrl.GetPanel(panelCount, fromUnit.gameObject, isManaburst, fromUnit.Data.IsSeal);
        uiCtrl.Chain(toUnit.gameObject, QuestChainManager.Instance.ChainCounter);
        PanelPopScaleCancel(fromPanel);
        PanelPopScale(toPanel);

        // The chained unit becomes the new head, and its color becomes the color for the next leg
        // of the drag.
        currentUnit = toUnit;
        currentPanel = toPanel;
        currentUnitColorType = toUnit.ValidPanelType;
        ShowValidChainUnitEffect();

        // NOTE: マナバーストなら時間計算しない
        if (enabledTimer)
        {
            // Bonus time is added only outside a manaburst. The pause time is reset on every
            // chain.
            if (!isManaburst)
            {
                timerManager.AddTime(GetAddTimeByChain(panelCount));
            }
            timerManager.ResetPauseTime(panelCount);

            // A chain after at least one move pauses the running timer. A chain with no moves
            // starts the timer instead.
            if (panelCount != 0)
            {
                timerManager.TimerPause();
            }
            else
            {
                timerManager.TimerStart(isManaburst);
                QuestTimerController.Instance.SetOperationUnit(currentUnit);
            }
            QuestTimerController.Instance.SetOperationUnit(currentUnit);
        }
        // 連鎖数指定用矢印
        else
        {
            // Without a timer, the operation marker follows the new head instead.
            QuestOperationUnitMarkerController.Instance.SetTarget(currentUnit.gameObject);
        }

        // 連鎖キャラ追跡
        InitTrackingByChain(fromUnit, toUnit);

        // Panel pulses are refreshed because the set of chainable units changes with each chain.
        ScalingPanelOnValidChainCharacter();

        return true;
    }

    /// <summary>
    /// Picks ManaBurstPopAlmightyPanelCount random panels for the manaburst change. The meaning of
    /// the boolean and state arguments is defined by GetRandomPanels.
    /// </summary>
    protected List<QuestPanel> GetManaburstChangePanels()
    {
        return PanelCtrl.GetRandomPanels(QuestConstantManager.Instance.ManaBurstPopAlmightyPanelCount, true, false, QuestPanelStateType.None);
    }
    #endregion

    /// <summary>
    /// Ends the player's operation. It leaves the input phase, clears effects, closes an active
    /// drag through the chain manager and stops the timer, then repops touched panels and restores
    /// the head unit's locked color if none was set.
    /// </summary>
    protected void ResetTurnInfo()
    {
        isPlayerInputPhase = false;

        DismissAllOnUnitTypeEffect();
        DismissAllValidChainEffect();

        // Only an active drag reports its panel count, blacks out the board and stops the timer.
        // StartAttackAuto clears currentPanel beforehand to skip this block.
        if (currentPanel != null)
        {
            isInput = false;

            uiCtrl.GetPanel(QuestChainManager.Instance.CurrentUnitCounter, currentUnit.gameObject, isManaburst, currentUnit.Data.IsSeal);

            foreach (QuestCharacterUnit unit in unitCtrl.CharacterUnits)
            {
                PanelPopScaleCancel(unit.Panel);
                unit.gameObject.SetActive(true);
            }
            panelCtrl.BlackoutAllPanel();

            QuestChainManager.Instance.EndOperation(currentUnit, isManaburst);

            timerManager.TimerStop();

            currentPanel = null;
        }

        // Runs even without an active drag, using the chain manager's total counter.
        panelCtrl.RepopTouchedAllPanels(currentUnit, QuestChainManager.Instance.GetTotalCounter, isManaburst);

        if (currentUnit != null)
        {
            currentUnit.IsOperation = false;
            // A head that never locked a color gets currentUnitColorType back, except during a
            // manaburst.
            if (currentUnit.ValidPanelType.Equals(QuestPanelColorType.None))
            {
                if (!isManaburst)
                {
                    currentUnit.ValidPanelType = currentUnitColorType;
                    QuestPanelUtil.RepopToPanelColorType(currentUnit.Panel, currentUnitColorType);
                }
            }
        }
    }

    /// <summary>
    /// Maps an auto percentage to a heal fraction, with 100 as the base. With a judge range of 200,
    /// a value of 150 gives weight 0.5, the average of the min and max rates. Results above the
    /// range cap at the max rate, and the rate is divided by 100 to get a fraction.
    /// </summary>
    protected float GetAutoRecoveryRate(int value)
    {
        float rate = ConstantManager.GetValue(ConstantMasterKeys.AutoRecoveryRateMin);

        // 100を基準とする
        var autoValue = (float)(value - 100) / (ConstantManager.GetValue(ConstantMasterKeys.AutoRecoveryJudgeRange) - 100);
        // Only the upper side is capped, so the weight never exceeds 1.
        if (autoValue > 1f)
        {
            autoValue = 1f;
        }

        rate = (1f - autoValue) * ConstantManager.GetValue(ConstantMasterKeys.AutoRecoveryRateMin) + autoValue * ConstantManager.GetValue(ConstantMasterKeys.AutoRecoveryRateMax);
        return rate / 100f;
    }

    #region キャラクター、敵の移動と攻撃

    /// <summary>
    /// Input-driven moves use the fixed input speed. Derived controllers may override this.
    /// </summary>
    protected virtual void MoveCharacter(QuestCharacterUnit unit, QuestPanelIndex toIndex)
    {
        unitCtrl.MoveToPanelIndexByInput(unit, toIndex, CharacterMovingTimeByInput);
    }
    #endregion
    #region 敵ユニットの行動
    /// <summary>
    /// Polled each frame during the enemy turn, but it acts only after IsInvokeNext has been set. A
    /// null next enemy ends the phase. Otherwise that enemy's action, targets, panels and state
    /// flags are resolved and invoked.
    /// </summary>
    protected virtual void UpdateEnemyTurn()
    {
        if (enemyCtrl.IsInvokeNext)
        {
            QuestEnemyUnit invokeUnit = enemyCtrl.GetActionEnemyUnit();
            if (invokeUnit == null)
            {
                OnEnemyActionAllEnd();
            }
            else
            {
                QuestEnemyAction action = invokeUnit.GetExecuteAction();
                int invokeActionIndex = invokeUnit.GetActionIndex(action);

                List<QuestCharacterUnit> targets;
                List<QuestPanel> panels;
                List<bool> stateChangeFlags;

                QuestEnemyActionCtrl.Instance.GetTargetAndPanel(action, invokeUnit, out targets, out panels, out stateChangeFlags);

                InvokeEnemyAction(invokeUnit, action, targets, panels, stateChangeFlags);
            }
        }
    }

    /// <summary>
    /// Runs after the party's attack. It resets damage and chain data, ends any manaburst, and
    /// either clears the wave or expands dark panels and starts the enemy phase after 0.3 seconds.
    /// </summary>
    protected virtual void CharacterActionEnd()
    {
        damageManager.Init();
        QuestChainManager.Instance.Init();

        // データ更新
        UnitCtrl.InitializeGetPanelInfo();

        UnitCtrl.CharacterActionEnd();

        // EndManaburst returns unless isManaburst is set, so in effect a running manaburst ends
        // after the attack whether or not the wave was cleared.
        if (isManaburst || !enemyCtrl.IsAllDeadCurrentWave)
        {
            EndManaburst();
        }

        if (enemyCtrl.IsAllDeadCurrentWave)
        {
            ClearInCurrentWave();
            return;
        }
        else
        {
            panelCtrl.ExpandDarkPanel();

            uiCtrl.UpdateTurnThumbnail();

            // The count update is taken now, but its result is used only after the 0.3 second
            // delay. When it is false, no enemy acts and the phase ends directly.
            bool isAction = enemyCtrl.UpdateEnemyTurnCount();

            TimeManager.Instance.Add(0.3f, () =>
            {
                if (isAction)
                {
                    uiCtrl.EnemyTurn(() =>
                    {
                        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.BeforeEnemyAttack);
                        enemyCtrl.StartInvokeEnemyActionAll();
                        isEnemyTurn = true;
                    });
                }
                else
                {
                    OnEnemyActionAllEnd();
                }
            });
        }

        damageManager.UpdateJudgeHp();
    }

    /// <summary>
    /// Ends the enemy phase after the party's abnormal states resolve. Status turns count down.
    /// Then either the next player turn starts, the turn is skipped when every unit is stunned, or
    /// only preemptive flags reset when the party is dead.
    /// </summary>
    protected virtual void EnemyActionEnd()
    {
        UnitCtrl.InvokeAllAbnormal(() =>
        {
            unitCtrl.DecrementStatusTurnOnTurnEnd();
            if (!UnitCtrl.IsDead)
            {
                if (!unitCtrl.IsAllStun)
                {
                    System.Action handler = () =>
                    {
                        isEnemyTurn = false;
                        Pause = false;
                        ReadyToNextTurn();
                    };

                    // After a preemptive strike the turn does not rotate, because the first unit
                    // has not played yet, and the battle-start voice plays instead.
                    if (enemyCtrl.IsPreemptiveAction)
                    {
                        handler += unitCtrl.PlayBeginBattleVoice;
                        enemyCtrl.IsPreemptiveAction = false;
                    }
                    else
                    {
                        UnitCtrl.RotateTurn();
                    }

                    uiCtrl.NextTurn(handler);
                }
                else
                {
                    // With every unit stunned, the player phase is skipped and character-end
                    // handling runs again, which leads to another enemy phase or a clear.
                    OnCharacterActionAllEnd();
                }
            }
            else
            {
                // On death only the preemptive state is cleared. Death itself is handled through
                // PlayerDeathHandler.
                if (enemyCtrl.IsPreemptiveAction)
                {
                    isMovedFromTurnStart = false;
                    enemyCtrl.IsPreemptiveAction = false;
                }
            }
        });
    }

    /// <summary>
    /// Same enemy-phase entry as CharacterActionEnd, used when the wave opens with a preemptive
    /// enemy.
    /// </summary>
    protected virtual void BeginPreemptiveEnemyTurn()
    {
        uiCtrl.EnemyTurn(() =>
        {
            QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.BeforeEnemyAttack);
            enemyCtrl.StartInvokeEnemyActionAll();
            isEnemyTurn = true;
        });
    }
    #endregion
    #region キャラ、パネルの操作イベント
    // マウスが押された
    protected virtual void PanelSelect(QuestPanel panel)
    {
        // Selection needs either movement or rotation permission.
        if (!enabledMove && !enabledPanelRotation) { return; }

        QuestCharacterUnit unit = panel.OnUnit;
        if (unit == null) { return; }

        currentPanel = panel;
        panelCtrl.TouchPanel(panel);
        // The per-unit move counter restarts at 0 for the drag that starts here.
        QuestChainManager.Instance.CurrentUnitCounter = 0;
        isTouchToRoutation = true;
    }

    // パネル回転
    protected virtual void PanelRotation(QuestPanel panel)
    {
        // Rotation locks input until OnPanelRotationFinish clears both flags.
        if (isRotation || Pause)
        {
            return;
        }
        isRotation = true;
        Pause = true;
        QuestCharacterUnit unit = panel.OnUnit;
        if (unit == null)
        {
            return;
        }

        panelCtrl.Rotation(unit, panel);
    }

    /// <summary>
    /// After rotating, moves that are now impossible are blacked out, but only for a unit with a
    /// locked color during the input phase. Pause is restored from that phase.
    /// </summary>
    protected virtual void OnPanelRotationFinish()
    {
        // 動かせないパネルの色を変える。
        if (!currentUnit.ValidPanelType.Equals(QuestPanelColorType.None) && isPlayerInputPhase)
        {
            panelCtrl.BlackoutPanelOfMoveImpossible(currentPanel, currentUnit);
        }

        isRotation = false;
        // Outside the input phase, input stays locked after the rotation.
        Pause = !isPlayerInputPhase;

        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.Rotation);

        if (isInput && enabledMove && currentPanel != null)
        {
            PanelPopScale(currentPanel);
            QuestArrowViewController.Instance.SetTarget(currentPanel.OnUnit);
        }
    }

    // キャラ移動
    protected virtual void PanelMove(QuestPanel fromPanel, QuestPanel toPanel)
    {
        // Moves the held unit one panel forward. It marks the unit as moved and ready, starts or
        // resumes the timer, locks the unit's color on its first non-almighty step, and applies
        // abnormal or almighty panel effects.
        if (!enabledMove) { return; }

        QuestCharacterUnit fromUnit = fromPanel.OnUnit;
        if (fromUnit == null) { return; }

        // データ更新
        isMovedFromTurnStart = true;

        isTouchToRoutation = false;
        // A unit that moved takes part in the attack.
        fromUnit.IsReadyToAttack = true;
        MoveCharacter(fromUnit, toPanel.Index);
        panelCtrl.TouchPanel(toPanel);

        // 連鎖した数加算（バック時に減算)
        QuestChainManager.Instance.CurrentUnitCounter++;

        // UI が回らないように、強調表示はcurrentUnitで指定する
        PanelPopScaleCancel(fromPanel);
        PanelPopScale(toPanel);

        ShowValidChainUnitEffect();

        // The first move starts the timer, and a move after a chain resumes the timer that Chain
        // paused.
        if (enabledTimer)
        {
            if (!QuestTimeManager.Instance.IsTimerStart)
            {
                timerManager.TimerStart(isManaburst);
                QuestTimerController.Instance.SetOperationUnit(fromUnit);
            }
            else if (QuestTimeManager.Instance.IsTimerPause)
            {
                timerManager.TimerRestart();
            }
        }

        // 未操作状態なら属性を保存して、パネルを黒くする
        if (fromUnit.ValidPanelType.Equals(QuestPanelColorType.None) && !toPanel.IsKindOfAlmighty)
        {
            // The first color entered becomes the unit's chain color. An almighty panel leaves the
            // color unlocked, so a later panel decides it.
            fromUnit.ValidPanelType = toPanel.PanelColorType;
            panelCtrl.BlackoutPanelOfMoveImpossible(toPanel, fromUnit);
        }

        currentPanel = toPanel;

        if (toPanel.IsKindOfAbnormalStatus)
        {
            EffectAbnormalPanel(toPanel, fromUnit);
        }

        // Almighty panels take effect only once the unit has a color to give them.
        if (toPanel.IsKindOfAlmighty && !fromUnit.ValidPanelType.Equals(QuestPanelColorType.None))
        {
            panelCtrl.InvokeAlmighty(toPanel, fromUnit.ValidPanelType, isManaburst);
        }

        // A move that kills the party, for example through an abnormal panel, disables the
        // force-attack button instead of refreshing it.
        if (!unitCtrl.IsDead)
        {
            MovePanelExistCheck();
        }
        else
        {
            uiCtrl.DisableForceAttack();
        }

        SoundManager.Instance.PostEvent(Se.Quest.Player.PlayPanelMove);
        SoundManager.Instance.PostEvent(Se.Quest.Player.PitchUp);

        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.MoveCharacter);
    }

    // キャラバック
    protected virtual void PanelMoveBack(QuestPanel fromPanel, QuestPanel toPanel)
    {
        // Steps the held unit back onto its previously touched panel, releases the panel it left,
        // and lowers the move counter.
        if (!enabledMove) { return; }

        QuestCharacterUnit fromUnit = fromPanel.OnUnit;
        if (fromUnit == null) { return; }

        isTouchToRoutation = false;

        MoveCharacter(fromUnit, toPanel.Index);
        panelCtrl.CancelTouchedPanel(fromPanel);

        QuestChainManager.Instance.CurrentUnitCounter--;

        PanelPopScaleCancel(fromPanel);
        PanelPopScale(toPanel);

        currentPanel = toPanel;

        // 対象のキャラユニットがパネルを抜けられるかチェック
        if (QuestChainManager.Instance.ChainCounter == 1)
        {
            // Before any chain, backing onto almighty-only ground or back to the start re-locks
            // the color to the panel returned to. For example, one step out and one step back
            // brings the counter to 0.
            if (panelCtrl.IsAllTouchedPanelsAlmighty() || QuestChainManager.Instance.CurrentUnitCounter <= 0)
            {
                fromUnit.ValidPanelType = toPanel.PanelColorType;
                panelCtrl.BlackoutPanelOfMoveImpossible(toPanel, fromUnit);
            }
        }

        if (!unitCtrl.IsDead)
        {
            MovePanelExistCheck();
        }

        SoundManager.Instance.PostEvent(Se.Quest.Player.PlayPanelMove);
        SoundManager.Instance.PostEvent(Se.Quest.Player.PitchDown);

        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.MoveCharacter);
    }

    /// <summary>
    /// A normal chain. When chain assist is on and the new head has no valid neighbour or almighty
    /// panel, a random linked pair of adjacent panels is recolored to its color so that it can
    /// continue.
    /// </summary>
    protected virtual void ChainNormal(QuestPanel fromPanel, QuestPanel toPanel)
    {
        if (!enabledChain) { return; }

        int panelCount = QuestChainManager.Instance.CurrentUnitCounter;

        if (!Chain(fromPanel, toPanel, panelCount))
        {
            return;
        }

        // Assist looks at the head and panel after Chain has moved them forward.
        if (EnabledChainAssist && !panelCtrl.IsExistsValidLinkedAroudPanel(currentUnit, currentPanel) && !panelCtrl.IsExistsValidAlmigthyPanel(currentPanel))
        {
            var linkedPanel = panelCtrl.SelectRandomLinkedAroundTuple(currentPanel);
            if (linkedPanel != null)
            {
                var panels = new List<QuestPanel> { linkedPanel.Item1, linkedPanel.Item2 };
                QuestPanelUtil.RepopToPanelColorType(panels, currentUnit.ValidPanelType);
            }
        }

        panelCtrl.BlackoutPanelOfMoveImpossible(currentPanel, currentUnit);
        panelCtrl.TouchPanel(currentPanel);
        MovePanelExistCheck();
    }

    /// <summary>
    /// A manaburst chain recolors the given random panels around the new head instead of using
    /// chain assist.
    /// </summary>
    protected virtual void ChainManaburst(QuestPanel fromPanel, QuestPanel toPanel, List<QuestPanel> panels)
    {
        if (!enabledChain) { return; }

        int panelCount = QuestChainManager.Instance.CurrentUnitCounter;

        if (!Chain(fromPanel, toPanel, panelCount))
        {
            return;
        }

        panelCtrl.ChangePanelManaburst(currentUnit, panels, currentUnitColorType);
        panelCtrl.BlackoutPanelOfMoveImpossible(currentPanel, currentUnit);
        panelCtrl.TouchPanel(currentPanel);
        MovePanelExistCheck();
    }

    /// <summary>
    /// Empty hook called after every successful chain; derived controllers can track the chain
    /// here.
    /// </summary>
    protected virtual void InitTrackingByChain(QuestCharacterUnit from, QuestCharacterUnit to)
    {

    }

    /// <summary>
    /// Ends the player's operation and runs the manual attack. It locks input, finalizes the turn,
    /// computes the attack rate and chain auto skills, records score and operation data, and lets
    /// the chain effect manager lead into the party attack.
    /// </summary>
    protected virtual void StartAttack()
    {
        QuestTimerController.Instance.Hide();

        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.BeforePlayerAttack);

        // 連鎖スタート
        UICtrl.DisableForceAttack();
        Pause = true;
        // ResetTurnInfo must run before the rate calculation because it reports the drag's panel
        // count to the chain manager.
        ResetTurnInfo();

        damageManager.CalculateAttackRate(isManaburst);
        unitCtrl.InvokeChainAutoSkills();
        CancelPanelScaling();

        QuestScoreManager.Instance.OperationStatus(QuestChainManager.Instance.GetTotalCounter, QuestChainManager.Instance.ChainCounter);
        QuestOperationUnitMarkerController.Instance.Hide();
        QuestScoreManager.Instance.RegisterPercent(QuestChainManager.Instance.TotalRate);
        DeadCauseManager.Instance.RegisterOperation(QuestChainManager.Instance.GetTotalCounter, QuestChainManager.Instance.ChainCounter, QuestChainManager.Instance.TotalRate);

        // Character actions end only after the chain effect, the attack animation and enemy
        // abnormal states have all finished.
        chainEffectManager.Start(QuestChainManager.Instance.GetTotalCounter, QuestChainManager.Instance.ChainCounter, QuestChainManager.Instance.TotalRate, () =>
        {
            SoundBankManager.UnloadCharacterCommonVoice();

            UnitCtrl.RotateToDefaultAll();
            UnitCtrl.AttackAll(() =>
            {
                enemyCtrl.InvokeAllAbnormal(OnCharacterActionAllEnd);
            });
        });

        QuestArrowViewController.Instance.Hide();
        QuestAssistManager.Instance.HideAlmightyAssist();
        QuestAssistManager.Instance.HideRoutingAssist();
        SoundManager.Instance.PostEvent(Se.Quest.Player.StopPanelMove);
    }

    /// <summary>
    /// The auto percentage adds the damage manager's auto-play attack buff to the user's rank and
    /// operation values.
    /// </summary>
    protected virtual void StartAttackAuto()
    {
        StartAttackAuto(AutoAttackPercent + QuestDamageManager.Instance.AutoPlayAttackMagnifyBuff);
    }

    /// <summary>
    /// Auto attack needs no drag. Every unstunned unit is readied, a fixed attack rate is set, and
    /// after the attack the head's color is restored. The party also heals by a share of total HP.
    /// </summary>
    protected virtual void StartAttackAuto(int percent)
    {
        foreach (QuestCharacterUnit unit in unitCtrl.CharacterUnits)
        {
            if (!unit.Data.IsStun)
            {
                unit.IsReadyToAttack = true;
            }
        }

        // Integer percentage to multiplier, for example 130 to 1.3.
        float rate = percent / 100f;
        // The heal share comes from the recovery curve plus the auto-play heal buff.
        float healFactor = GetAutoRecoveryRate(percent) + QuestDamageManager.Instance.AutoPlayHealBuff;

        QuestChainManager.Instance.SetAutoAttackRate(rate);
        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.BeforePlayerAttack);

        // 連鎖スタート
        UICtrl.DisableForceAttack();
        Pause = true;
        // Clearing the panel makes ResetTurnInfo skip its drag-finalization block.
        currentPanel = null;
        ResetTurnInfo();

        damageManager.CalculateAttackRate(isManaburst);
        unitCtrl.InvokeChainAutoSkills();

        QuestScoreManager.Instance.OperationStatus(QuestChainManager.Instance.GetTotalCounter, QuestChainManager.Instance.ChainCounter);
        QuestOperationUnitMarkerController.Instance.Hide();
        DeadCauseManager.Instance.RegisterOperation(QuestChainManager.Instance.GetTotalCounter, QuestChainManager.Instance.ChainCounter, QuestChainManager.Instance.TotalRate);

        chainEffectManager.StartAuto(QuestChainManager.Instance.TotalRate, () =>
        {
            SoundBankManager.UnloadCharacterCommonVoice();

            UnitCtrl.RotateToDefaultAll();
            UnitCtrl.AttackAll(() =>
            {
                enemyCtrl.InvokeAllAbnormal(() =>
                {
                    // The locked color is put back on the head unit after the attack, because
                    // ResetTurnInfo skipped that step.
                    currentUnit.ValidPanelType = currentUnitColorType;
                    QuestPanelUtil.RepopToPanelColorType(currentUnit.Panel, currentUnitColorType);
                    OnCharacterActionAllEnd();
                });
            });
        });

        // For example, total HP 1000 and a factor of 0.05 heal 50. No heal or effect is applied
        // when the result rounds to 0 or the remaining HP ratio is exactly 1.
        int heal = Mathf.RoundToInt(damageManager.BattleInfo.TotalHP * healFactor);
        if (heal > 0 && damageManager.BattleInfo.RemainValue != 1f)
        {
            foreach (QuestCharacterUnit unit in unitCtrl.CharacterUnits)
            {
                QuestEffectManager.Instance.CharacterHealEffect(unit);
            }

            damageManager.BattleInfo.CurrentHP += heal;
        }

        QuestArrowViewController.Instance.Hide();
        QuestAssistManager.Instance.HideAlmightyAssist();
        QuestAssistManager.Instance.HideRoutingAssist();
        SoundManager.Instance.PostEvent(Se.Quest.Player.StopPanelMove);
    }

    /// <summary>
    /// Starts an action skill. Panel-changing skill types keep the board visible and only clear
    /// type effects, and all others hide the panel object. Then it shows the cut-in and name, plays
    /// the voice after a delay, and hands the targets to the unit.
    /// </summary>
    protected virtual void InvokeSkill(QuestCharacterUnit unit, List<QuestEnemyUnit> targets)
    {
        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.InvokeActionSkill);

        QuestScoreManager.Instance.UseSkill();

        // アクションスキルに寄って回転など
        if (unit.Data.ActionSkill.skill_type != ActionSkillType.panelchange &&
             unit.Data.ActionSkill.skill_type != ActionSkillType.panelchange_heart &&
              unit.Data.ActionSkill.skill_type != ActionSkillType.panelchange_almighty)
        {
            // OnSkillFinish reactivates the panel object afterwards.
            panelCtrl.gameObject.SetActive(false);
        }
        else
        {
            DismissAllOnUnitTypeEffect();
        }

        // 背景透過
        bool isHighRarity = QuestConstantManager.HighRaritySkillCutinBorder <= unit.Data.Job.master.rarity;
        // A job rarity at or above the border selects the high-rarity cut-in and name display.
        background.SetActive(true);
        uiCtrl.SkillName(unit.Data.ActionSkill.Name, isHighRarity);
        QuestEffectManager.Instance.CutinPlayerActionSkill(unit, isHighRarity);

        TimeManager.Instance.Add(SkillVoiceDelay, unit.PlaySkillVoice);

        unitCtrl.ReadyToInvokeSkill(unit, targets);
        QuestOperationUnitMarkerController.Instance.Hide();

        // InvokeSkillでフラグが立ち、次のFrameで前に出る
        unit.InvokeSkill(this, targets);
        uiCtrl.SkillUsed(unit);

        SoundBankManager.UnloadCharacterCommonVoice();
        SoundManager.Instance.PostEvent(Se.Quest.Player.PlayCutIn);
    }

    // マナバーストで周囲のパネルを虹にする
    protected virtual void InvokeManaburst(List<QuestPanel> panels)
    {
        // The manaburst is centred on the current head unit and uses the current chain color.
        QuestCharacterUnit manaburstUnit = currentUnit;

        QuestScoreManager.Instance.InvokeManaburst();

        isManaburst = true;
        stageCtrl.ManaburstStart();
        panelCtrl.ChangePanelManaburst(manaburstUnit, panels, currentUnitColorType);

        panelCtrl.BlackoutPanelOfMoveImpossible(manaburstUnit.Panel, manaburstUnit);
        uiCtrl.Manaburst(null);

        Pause = false;

        SoundManager.Instance.PostEvent(Se.Quest.Common.PlayManaBurstBegin);

        QuestChainManager.Instance.SetManaburst(0f);

        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.InvokeManaburst);
        DeadCauseManager.Instance.UseManaburst();
    }

    /// <summary>
    /// Virtual so derived controllers can intercept or replace individual enemy actions.
    /// </summary>
    protected virtual void InvokeEnemyAction(QuestEnemyUnit enemy, QuestEnemyAction action, List<QuestCharacterUnit> target, List<QuestPanel> panels, List<bool> stateChangeFlags)
    {
        enemy.InvokeAction(action, target, panels, stateChangeFlags);
    }

    /// <summary>
    /// Refreshes the direction arrows after each move or chain. When force attack is allowed, it
    /// enables the button and shows emphasis whenever no valid chain panel is left.
    /// </summary>
    protected virtual void MovePanelExistCheck()
    {
        // The arrow view updates even when force attack is disabled, because it runs before the
        // early return.
        bool isValidChainPanel = QuestArrowViewController.Instance.UpdateView();

        if (!enabledForceAttack) { return; }

        if (IsShowForceAttack)
        {
            uiCtrl.EnableForceAttack();
        }

        if (!isValidChainPanel)
        {
            uiCtrl.ShowEmphasis();
        }
        else
        {
            uiCtrl.HideEmphasis();
        }
    }

    // クエスト、調査指令などのフラグ管理用
    public virtual void SetTargetEnemy(QuestEnemyUnit target)
    {
        // Enemy targeting is ignored while it is not permitted.
        if (enabledTargetEnemy)
        {
            unitCtrl.SetTargetEnemy(target);
        }
    }

    #endregion

    #region ゲーム本体処理
    /// <summary>
    /// Input starts locked until a wave is prepared. Newbie assist pre-fills the manaburst gauge
    /// outside tutorials.
    /// </summary>
    private void Start()
    {
        chainEffectManager = new QuestChainEffectManager(unitCtrl, uiCtrl);

        Pause = true;

        if (NewbieAssistManager.Instance.IsEnableAssist && !QuestTutorialManager.Instance.IsTutorial)
        {
            QuestChainManager.Instance.SetManaburst(NewbieAssistManager.Instance.AssistManaburstBeginValue);
        }

        // Panel generation takes two seeds and unit data takes one, each drawn from Unity's random
        // integer range.
        QuestPanelUtil.SetRandomSeed(UnityEngine.Random.Range(int.MinValue, int.MaxValue),
                                     UnityEngine.Random.Range(int.MinValue, int.MaxValue));
        QuestUnitData.SetRandomSeed(UnityEngine.Random.Range(int.MinValue, int.MaxValue));
    }

    // プレイヤー操作フェーズのみ
    protected void Update()
    {
        // Press and release go through the touch input manager with this instance's ID, which
        // reports whether this controller should handle them.
        bool isTouchInput = false, isTouchInputCancel = false;

        // A release is checked before a press, so both are never handled in the same frame.
        if (Input.GetMouseButtonUp(0))
        {
            isTouchInputCancel = QuestTouchInputManager.Instance.PressUp(GetInstanceID());
        }
        else if (Input.GetMouseButtonDown(0))
        {
            isTouchInput = QuestTouchInputManager.Instance.PressDown(GetInstanceID());
        }

        // WebViewなどの黒幕が貼られていたら
        if (PopupCacheManager.Instance.IsShow || CustomStackPopupManager.IsShow || SystemPopupCacheManager.Instance.IsShow || QuestUISkillConfirmDialog.Instance.IsShow)
        {
            // Any open popup or the skill confirm dialog forces a release and discards the press.
            isTouchInputCancel = QuestTouchInputManager.Instance.PressUp(GetInstanceID());
            isTouchInput = false;
        }

        // On release with a held panel, a press that never moved rotates the panel when rotation
        // is allowed, and the drag state and arrows are cleared.
        if (isTouchInputCancel)
        {
            if (currentPanel != null)
            {
                // isTouchToRoutation is still true only when PanelMove or PanelMoveBack never ran
                // for this press.
                if (isTouchToRoutation && enabledPanelRotation)
                {
                    PanelRotation(currentPanel);
                }
                PanelPopScaleCancel(currentPanel);
                ViewOnUnitTypeEffectToOparation();
                isInput = false;
                isTouchToRoutation = false;
                QuestArrowViewController.Instance.Hide();

                if (!QuestTimeManager.Instance.IsTimerStart)
                {
                    QuestOperationUnitMarkerController.Instance.Show();
                }
            }
        }

        // During the enemy turn, input after this point is ignored and only the enemy phase is
        // advanced.
        if (isEnemyTurn)
        {
            UpdateEnemyTurn();
            return;
        }

        // Nothing is handled for a dead party or when both move and rotation are forbidden.
        if (UnitCtrl.IsDead || (!enabledMove && !enabledPanelRotation))
        {
            return;
        }

        // Works out which panel was pressed, and with which unit on it, to decide whether a drag
        // starts.
        if (isTouchInput)
        {
            // キャラクター選択状態でタップしたならパネルを取得
            QuestPanel panel = null;
            Vector3 touchPos = Vector3.zero;
            // With two or more touches, the first touch is used. Otherwise the mouse position is
            // used.
            if (1 < Input.touchCount)
            {
                touchPos = Input.touches[0].position;
            }
            else
            {
                touchPos = Input.mousePosition;
            }

            panel = panelCtrl.GetPanelByScreenPosition(touchPos);

            if (panel == null || panel.OnUnit == null)
            {
                return;
            }

            // キャラの移動始めパネルを選択
            if (currentPanel == null && QuestChainManager.Instance.ChainCounter <= 1)
            {
                // A new drag needs no held panel, no chain yet, an operating unit on the pressed
                // panel, and unlocked input.
                if (panel.OnUnit.IsOperation && !Pause)
                {

                    isInput = true;
                    isTouchToRoutation = true;
                    PanelSelect(panel);
                    PanelPopScale(panel);
                    QuestArrowViewController.Instance.SetTarget(panel.OnUnit);

                }
            }
            // 操作できるキャラクタのパネルなら
            else if (panel.OnUnit.Equals(currentUnit))
            {
                // Pressing the current head again resumes the drag after a release, and the pop
                // and arrow show only when no rotation or pause is active.
                isInput = true;
                isTouchToRoutation = true;

                if (!isRotation && !Pause)
                {
                    PanelPopScale(panel);
                    QuestArrowViewController.Instance.SetTarget(panel.OnUnit);
                }
            }

            if (isInput)
            {
                QuestOperationUnitMarkerController.Instance.Hide();
            }
        }

        // Drag tracking stops here while input is locked or movement is forbidden.
        if (Pause || !enabledMove)
        {
            return;
        }

        if (isInput)
        {
            // Type effects are hidden while the finger is tracking.
            DismissAllOnUnitTypeEffect();

            if (Pause || UnitCtrl.IsDead) { return; }

            Vector3 touchPos = Vector3.zero;
            if (1 < Input.touchCount)
            {
                touchPos = Input.touches[0].position;
            }
            else
            {
                touchPos = Input.mousePosition;
            }

            QuestPanel movePanel = null;
            var toPanel = panelCtrl.GetPanelByScreenPosition(touchPos);
            if (toPanel != null && currentPanel != null)
            {
                // The panel stepped to is resolved between the held panel and the finger using the
                // head's color, so a fast drag advances one reachable panel at a time.
                movePanel = panelCtrl.GetPanelBetweenPanels(currentPanel, toPanel, currentUnit.ValidPanelType);
            }

            // If no panel can be resolved, nothing moves this frame.
            if (movePanel == null)
            {
                return;
            }

            // 移動
            if (!movePanel.Equals(currentPanel) && QuestPanelUtil.IsAdjoining(currentPanel, movePanel) && movePanel.OnUnit == null)
            {
                // Forward moves need an untouched, valid panel. A touched panel counts only as a
                // back step when it is the previously touched one.
                if (!movePanel.IsTouched && IsValidMove(currentUnit, movePanel))
                {
                    PanelMove(currentPanel, movePanel);
                }
                // 前にタッチしたパネルに戻す操作
                else if (movePanel.IsTouched && panelCtrl.IsPreviousTouchedPanel(movePanel))
                {
                    PanelMoveBack(currentPanel, movePanel);
                }
            }
            //　連鎖判定
            else if (QuestPanelUtil.IsAdjoining(currentPanel, movePanel) && movePanel.OnUnit != null && movePanel.OnUnit.IsValidChain)
            {
                // An adjacent unit that can be chained becomes the arrow target, and the chain
                // follows the manaburst or the normal rules.
                QuestArrowViewController.Instance.SetTarget(movePanel.OnUnit);

                // パズルのパネルの変換位置
                if (isManaburst)
                {
                    // Each manaburst chain draws a fresh random panel set.
                    ChainManaburst(currentPanel, movePanel, GetManaburstChangePanels());
                }
                else
                {
                    ChainNormal(currentPanel, movePanel);
                }
            }
        }
    }

    #endregion
}
