/*
 * Shows a job's current stats and a preview of the stats after the selected items, and plays the
 * level-up gauge sequence when a powerup runs. Each change to the bound item list sums experience
 * and luck from the selected cells, and asks the emulator what the job would become.
 * StartPowerupEffect animates the gauge and plays a level-up effect for each level gained. When
 * the gauge ends, it waits until those effects have finished, plays the luck effect if luck was
 * gained, then shows the differences. It then rebuilds the emulator from the resulting job, so
 * later previews start from the new state.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PowerupJobStatusView : JobStatusView
{
    private const string LvUpEffectPrefabPath = "Default/Effects/Prefabs/Home/QuestResult/2120101020/2120101020";
    private const string LuckupEffectPrefabPath = "";
    private const string ResultLabelFormat = "(+{0})";

    [SerializeField]
    private GameObject LvDefaultContainer;
    [SerializeField]
    private GameObject LvAfterContainer;
    [SerializeField]
    private GameObject HpAfterContainer;
    [SerializeField]
    private GameObject AtkAfterContainer;
    [SerializeField]
    private GameObject LuckAfterContainer;
    [SerializeField]
    private UILabel afterMaxLv;
    [SerializeField]
    private UILabel afterLv;
    [SerializeField]
    private UILabel afterHp;
    [SerializeField]
    private UILabel afterAtk;
    [SerializeField]
    private UILabel afterLuck;
    [SerializeField]
    private UILabel resultLv;
    [SerializeField]
    private UILabel resultHp;
    [SerializeField]
    private UILabel resultAtk;
    [SerializeField]
    private UILabel resultLuck;
    [SerializeField]
    private GameObject lvupEffectContainer;

    /// <summary>
    /// Built from the job as it stands before the next powerup; Emulate(exp, luck) returns the job
    /// after adding those amounts. It is replaced once a powerup sequence finishes.
    /// </summary>
    private PowerupEmulator emulator;
    private int modelId;
    private int targetCharaMasterId;

    /// <summary>
    /// Number of level-up effects still playing. It goes up when an effect starts and down in that
    /// effect's completion callback, and EffectWaitRoutine waits for it to reach zero.
    /// </summary>
    private int effectingLvupCount;

    public void Initialize(PowerupViewModel powerupVM, Job job, int modelId, int targetCharaMasterId)
    {
        this.targetCharaMasterId = targetCharaMasterId;
        powerupVM.ItemCells.Bind(this.OnUpdatedItemCells);

        this.emulator = new PowerupEmulator(job);
        this.modelId = modelId;
        this.Initialize(job, false, false, true);
    }

    /// <summary>
    /// Starts the gauge animation for gainExp and returns an action that skips it. reachLv is the
    /// level after the whole gain and is used to spot the last level-up.
    /// </summary>
    public Action StartPowerupEffect(int gainExp, int gainLuck, Action onLvup, Action onLastLvup, Action onGaugeFinish, Action<Action> onLuckup, Action onFinish)
    {
        var reachLv = this.emulator.Emulate(gainExp).level;

        Action<int> lvupAction = (expOnGauge) =>
        {
            // The gauge reports the total experience shown on it, so subtracting the emulator's
            // starting experience gives the amount gained so far. For example, a start of 100 and
            // a gauge at 250 means the job is emulated with 150 gained.
            var spentTotalExp = expOnGauge - this.emulator.CurrentExp;
            var nextJob = this.emulator.Emulate(spentTotalExp);

            var isReachedTargetLv = (reachLv == nextJob.level);
            // The glad voice and motion play only for the level-up that reaches the final level,
            // and not when that level is the maximum.
            if (isReachedTargetLv && (!nextJob.is_levelmax))
            {
                // ラストルでボイス再生
                CharacterVoiceManager.Instance.Play(CharacterVoiceManager.CommonEvents.Glad, this.modelId);
                // ラストルで溜めモーション
                onLastLvup();
            }

            // The level-up effect and the updated stats go before the sound and the character
            // callback.
            this.OnLvupEffect(expOnGauge); // パラメータの変更を行ったあとだと最大値到達時に現在値が見られないので ゲージアニメ途中で足したいわけではない 最大値時線の描画を行ったあとだと現在値がわからない
            SoundManager.Instance.PostEvent(SoundEvents.Se.PowerUp.PlayLvup);
            onLvup(); // チャラ演出やボイス再生
        };

        Action<Action> onLuckupAction = (callback) =>
        {
            SoundManager.Instance.PostEvent(SoundEvents.Se.PowerUp.PlayLuckup);
            onLuckup(callback);
        };

        Action gaugeFinishAction = () =>
        {
            this.StartCoroutine(this.EffectWaitRoutine(gainExp, gainLuck, onLuckupAction, onFinish));
            SoundManager.Instance.PostEvent(SoundEvents.Se.PowerUp.StopGauge);
            this.UpdateGaugeExpLabel();
            onGaugeFinish();
        };

        SoundManager.Instance.PostEvent(SoundEvents.Se.PowerUp.PlayGauge);
        // The gauge must start from the pre-powerup experience so that the level-ups fire at the
        // right totals.
        this.gauge.SetCurrentTotalExp(this.emulator.CurrentExp);
        this.gauge.StartTransition(gainExp, this.UpdateGaugeExpLabel, lvupAction, gaugeFinishAction);

        // Skip returns -1 if the transition has not run a frame yet, and then nothing happens. A
        // positive remainder means gain not yet shown, so lvupAction runs once with the final
        // total to jump the stats to the end. The finish steps then run.
        Action skipGauge = () =>
        {
            var remainGainExp = this.gauge.Skip();
            if (remainGainExp == -1)
            {
                return; // this.StartTransition()が1フレームも終了していない
            }

            if (remainGainExp > 0)
            {
                lvupAction(this.emulator.CurrentExp + gainExp);
            }
            gaugeFinishAction();
        };
        return skipGauge;
    }

    /// <summary>
    /// Both jobs come from the emulator's unchanged start state, so the preview can be rebuilt
    /// freely each time the selection changes.
    /// </summary>
    private void UpdateAfterView(int gainExp, int gainLuck)
    {
        var currentJob = this.emulator.Emulate(0, 0);
        var nextJob = this.emulator.Emulate(gainExp, gainLuck);

        // 値 (+10) の部分が変わる可能性があるので、毎回更新
        this.LvDefaultContainer.SetActive(currentJob.level == nextJob.level);
        // Only one of the two level containers is shown: the default one when the level is
        // unchanged, the "after" one when it rises.
        this.LvAfterContainer.SetActive(currentJob.level < nextJob.level);
        this.HpAfterContainer.SetActive(currentJob.Hp < nextJob.Hp);
        this.AtkAfterContainer.SetActive(currentJob.Atk < nextJob.Atk);
        this.LuckAfterContainer.SetActive(currentJob.luck < nextJob.luck);

        this.afterLv.text = nextJob.level.ToString();
        // The gauge is moved to the previewed experience, and its remaining-to-next-level value
        // feeds the label.
        this.gauge.SetCurrentTotalExp(nextJob.exp);
        this.nextExp.text = nextJob.is_levelmax ? "0" : this.gauge.ExpOfUntilNextLv.ToString(); // 最大レべであっても経験値合算機では小さくなってしまう問題の対応
        this.afterMaxLv.text = nextJob.master.rarity_master.max_level.ToString();
        this.afterHp.text = nextJob.Hp.ToString();
        this.afterAtk.text = nextJob.Atk.ToString();
        this.afterLuck.text = nextJob.luck.ToString();
    }

    #region Powerup Effect

    /// <summary>
    /// gainExp is the sum of effect value times selected count over powerup items, and gainLuck is
    /// the same sum over luck items. For example, two powerup cells worth 50 with counts 3 and 1
    /// give 200. Earlier result labels are cleared first.
    /// </summary>
    private void OnUpdatedItemCells(object sender, ListChangedEventArgs<ItemCell> e)
    {
        var expCells = (sender as BindableList<ItemCell>);

        var gainExp = 
            expCells
                .Where(cell => cell.Master.effect_type == ItemEffectType.powerup)
                .Select(cell => cell.Master.GetEffectValue(this.targetCharaMasterId) * cell.SelectedCount)
                .Sum();

        var gainLuck =
            expCells
                .Where(cell => cell.Master.effect_type == ItemEffectType.job_luck_up)
                .Select(cell => cell.Master.GetEffectValue(this.targetCharaMasterId) * cell.SelectedCount)
                .Sum();

        this.InvisibleResultView();

        var currentJob = this.emulator.Emulate(0, 0);
        this.UpdateCurrentNumberView(currentJob, false, true, false);
        this.UpdateAfterView(gainExp, gainLuck);
    }

    private void InvisibleResultView()
    {
        this.resultLv.text = string.Empty;
        this.resultHp.text = string.Empty;
        this.resultAtk.text = string.Empty;
        this.resultLuck.text = string.Empty;
    }

    /// <summary>
    /// Counts the effect before starting it, so EffectWaitRoutine cannot finish while it is still
    /// playing.
    /// </summary>
    private void OnLvupEffect(int expOnGauge)
    {
        this.effectingLvupCount++;
        EffectManager.Instance.Play(LvUpEffectPrefabPath, this.lvupEffectContainer, Vector3.zero, () => this.effectingLvupCount--, true);

        var nextJob = this.emulator.Emulate(expOnGauge - this.emulator.CurrentExp);
        this.UpdateCurrentNumberView(nextJob, false, false, false);
    }

    private IEnumerator EffectWaitRoutine(int gainExp, int gainLuck, Action<Action> onLuckup, Action onFinish)
    {
        while (this.effectingLvupCount > 0)
        {
            // Checks again once per frame.
            yield return null;
        }

        this.OnFinishGaugeEffect(gainExp, gainLuck, onLuckup, onFinish);
    }

    /// <summary>
    /// When luck was gained, the luck label updates first, and the finishing step waits for the
    /// luck effect's callback. Otherwise it runs at once.
    /// </summary>
    private void OnFinishGaugeEffect(int gainExp, int gainLuck, Action<Action> onLuckup, Action onFinish)
    {
        var nextJob = this.emulator.Emulate(gainExp, gainLuck);

        if (gainLuck > 0)
        {
            this.currentLuck.text = nextJob.luck.ToString();

            // 幸運UP演出を見せる
            onLuckup(() =>
            {
                this.OnFinishPowerupEffect(gainExp, gainLuck, onFinish);
            });
        }
        else
        {
            this.OnFinishPowerupEffect(gainExp, gainLuck, onFinish);
        }
    }

    private void OnFinishPowerupEffect(int gainExp, int gainLuck, Action onFinish)
    {
        // Both jobs are emulated before the emulator is replaced; after the replacement,
        // Emulate(0) would already return the new job.
        var currentJob = this.emulator.Emulate(0);
        var afterJob = this.emulator.Emulate(gainExp, gainLuck);

        var diffLv = afterJob.level - currentJob.level;
        var diffHp = afterJob.Hp - currentJob.Hp;
        var diffAtk = afterJob.Atk - currentJob.Atk;
        var diffLuck = afterJob.luck - currentJob.luck;

        this.emulator = new PowerupEmulator(afterJob);

        // 遷移先
        if ((!currentJob.is_levelmax) && afterJob.is_levelmax)
        {
            // 演出
            PowerupSceneController.Instance.Command.GotoMasterBonusEffectScene(this.modelId, afterJob.master, () =>
            {
                // StatusView更新
                this.UpdateResultView(diffLv, diffHp, diffAtk, diffLuck);
                onFinish();
            });
        }
        else
        {
            // StatusView更新
            this.UpdateResultView(diffLv, diffHp, diffAtk, diffLuck);
            onFinish();
        }
    }

    private void UpdateResultView(int diffLv, int diffHp, int diffAtk, int diffLuck)
    {
        // A difference of 3 shows as "(+3)"; a zero difference leaves the label empty.
        this.resultLv.text = (diffLv != 0) ? string.Format(ResultLabelFormat, diffLv) : string.Empty;
        this.resultHp.text = (diffHp != 0) ? string.Format(ResultLabelFormat, diffHp) : string.Empty;
        this.resultAtk.text = (diffAtk != 0) ? string.Format(ResultLabelFormat, diffAtk) : string.Empty;
        this.resultLuck.text = (diffLuck != 0) ? string.Format(ResultLabelFormat, diffLuck) : string.Empty;
    }

    private void UpdateGaugeExpLabel()
    {
        this.nextExp.text = this.gauge.ExpOfUntilNextLv.ToString();
    }

    #endregion
}
