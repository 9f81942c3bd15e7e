/*
 * Animates an experience bar's horizontal scale from a starting total toward that total plus
 * gainExp, one level at a time, and reports level-ups along the way. Subclasses supply the level
 * table through GetTotalExp, GetLevel and IsLevelMax. StartBarScaling picks the next segment,
 * capped at the next level's threshold, and hands it to a TransitionManager ScaleTo tween whose
 * completion calls StartBarScaling again. Meanwhile Update moves addedExp toward the segment
 * target, so callbackPerUpdate sees a rising value. OnFinish fires endEvent and folds gainExp into
 * jobTotalExp, leaving the bar ready for another run.
 */
using System;
using UnityEngine;

public abstract class ExpBarTransition : MonoBehaviour
{
    // トータルステータスによる獲得経験値,パネル表示以前の
    protected float jobTotalExp;
    // トータルステータスによる獲得経験値,パネル表示以降の
    // 最終値
    protected int gainExp;
    // 現在のセッションで加算された経験値
    protected float addedExp;
    protected Action<int> levelUpEvent;
    protected Action endEvent;
    protected Action callbackPerUpdate;
    /// <summary>
    /// The live ScaleTo tween; UpdateScale and OnDestroy skip it and drop the reference.
    /// </summary>
    private Jalvezo.Common.TransitionManager.PwTransition currentTransition = null;
    /// <summary>
    /// Value addedExp will have at the end of the segment now being tweened; StartBarScaling
    /// advances it and snaps addedExp to it.
    /// </summary>
    private int purposeAddedExp;

    /// <summary>
    /// 指定レベルになるのに必要な経験値を返す
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    protected abstract int GetTotalExp(int level);

    /// <summary>
    /// 獲得経験値から現在の職業レベルを返す
    /// </summary>
    /// <param name="totalExp"></param>
    /// <returns></returns>
    protected abstract int GetLevel(int totalExp);

    /// <summary>
    /// 指定されたレベルがMAXレベルかを返す
    /// </summary>
    /// <returns><c>true</c>, if the level is max, <c>false</c> otherwise.</returns>
    /// <param name="level">Level.</param>
    protected abstract bool IsLevelMax(int level);

    /// <summary>
    /// 経験値の伸びる秒数
    /// </summary>
    protected float TransitionTime = 1.2f;

    /// <summary>
    /// 現在の経験値
    /// </summary>
    /// <value>The current total exp.</value>
    protected float CurrentTotalExp { get { return jobTotalExp + addedExp; } }

    /// <summary>
    /// 現在の職種レベル
    /// </summary>
    /// <value></value>
    protected int Level { get { return GetLevel(Mathf.FloorToInt(CurrentTotalExp)); } }

    /// <summary>
    /// 次のレベルまでに必要な経験値
    /// </summary>
    /// <value></value>
    public int ExpOfUntilNextLv
    {
        get
        {
            if (IsLevelMax(Level))
            {
                return 0;
            }
            else
            {
                // Example: GetTotalExp(Level + 1) = 150 and CurrentTotalExp 137.6 give 150 - 137 =
                // 13.
                return GetTotalExp(Level + 1) - Mathf.FloorToInt(CurrentTotalExp);
            }
        }
    }

    /// <summary>
    /// アニメーション中かどうか
    /// </summary>
    /// <value><c>true</c> if this instance is update; otherwise, <c>false</c>.</value>
    public bool IsUpdate { get; protected set; }

    public void InitTransition(int jobTotalExp, int gainExp, System.Action callbackPerUpdate = null, System.Action<int> levelUpEvent = null, System.Action endEvent = null)
    {
        this.jobTotalExp = jobTotalExp;
        this.gainExp = gainExp;
        this.callbackPerUpdate = callbackPerUpdate;
        this.levelUpEvent = levelUpEvent;
        this.endEvent = endEvent;
        this.IsUpdate = false;
        this.addedExp = 0;
        this.purposeAddedExp = 0;
        this.currentTransition = null;

        // Draws the bar for jobTotalExp alone, since addedExp was just reset to 0.
        this.UpdateScale();
    }

    public void SetCurrentTotalExp(int jobTotalExp)
    {
        // Only the base total changes; addedExp, gainExp and the callbacks stay as they are, and
        // the bar is redrawn.
        this.jobTotalExp = jobTotalExp;
        this.UpdateScale();
    }

    /// <summary>
    /// アニメーションを開始する
    /// </summary>
    /// <param name="gainExp">最終地点の獲得経験値量</param>
    /// <param name="callbackPerUpdate"></param>
    /// <param name="levelUpEvent"></param>
    /// <param name="endEvent"></param>
    public void StartTransition(int gainExp, System.Action callbackPerUpdate = null, System.Action<int> levelUpEvent = null, System.Action endEvent = null)
    {
        this.gainExp = gainExp;
        this.callbackPerUpdate = callbackPerUpdate;
        this.levelUpEvent = levelUpEvent;
        this.endEvent = endEvent;
        this.StartTransition();
    }

    public void StartTransition()
    {
        // A maxed level finishes at once, so endEvent still fires and gainExp is still folded into
        // jobTotalExp.
        if (IsLevelMax(Level))
        {
            // ジョブがMAXなら即終了
            this.OnFinish();
            return;
        }

        // A second call while animating is ignored, so the running tween chain continues.
        if (this.IsUpdate)
        {
            return;
        }

        this.IsUpdate = true;
        StartBarScaling(Level);
    }

    /// <summary>
    /// 進行中のアニメーションを停止
    /// </summary>
    public void Pause()
    {
        // IsUpdate is cleared before UpdateScale skips the tween. If StartBarScaling then runs as
        // its completion callback, it stops at its IsUpdate check, and Update also stops advancing
        // addedExp.
        this.IsUpdate = false;
        UpdateScale();
    }

    /// <summary>
    /// スキップ処理を行う
    /// </summary>
    /// <returns></returns>
    public int Skip()
    {
        if (!IsUpdate)
        {
            // -1 means nothing was running; otherwise the result is the number of levels crossed
            // by jumping to the end.
            return -1;
        }

        // Rounds rather than floors, unlike Level. Example: jobTotalExp 90 and addedExp 5.6 give
        // 96 before the jump. With gainExp 30 the total becomes 120, so the result is
        // GetLevel(120) - GetLevel(96).
        int lastLevel = this.GetLevel(Mathf.RoundToInt(this.CurrentTotalExp));
        this.addedExp = this.gainExp;
        this.purposeAddedExp = this.gainExp;
        int currentLevel = this.GetLevel(Mathf.RoundToInt(this.CurrentTotalExp));
        int levelDifference = currentLevel - lastLevel;
        // Both callbacks are cleared before OnFinish, so a skip fires neither levelUpEvent nor
        // endEvent; the caller gets the level difference instead.
        this.levelUpEvent = null;
        this.endEvent = null;
        this.OnFinish();

        return levelDifference;
    }

    /// <summary>
    /// 経験値のゲージ間隔
    /// </summary>
    /// <returns>The exp per gauge.</returns>
    int GetExpPerGauge()
    {
        // Width of the current level in exp. At level 4, GetTotalExp(5) = 150 and GetTotalExp(4) =
        // 100 give 50.
        return GetTotalExp(Level + 1) - GetTotalExp(Level);
    }

    /// <summary>
    /// レベルアップイベントがある場合実行する
    /// </summary>
    void LevelUp(float currentTotalExp)
    {
        if (levelUpEvent != null)
        {
            // Passes the floored total experience, not the level number.
            levelUpEvent(Mathf.FloorToInt(currentTotalExp));
        }
    }

    void UpdateScale(float increaseExp = 0)
    {
        // Any live tween is skipped and dropped before the scale is set directly.
        if (currentTransition != null)
        {
            currentTransition.Skip();
            currentTransition = null;
        }

        var expForScaling = CurrentTotalExp + increaseExp;

        if (IsLevelMax(GetLevel(Mathf.FloorToInt(expForScaling))))
        {
            transform.localScale = Vector3.one;
            return;
        }
        else
        {
            // 現在のレベル内の経験値
            float currentPointExp = expForScaling - GetTotalExp(Level);
            // 1ゲージの割合
            float oneGaugeFactor = (float)currentPointExp / (float)GetExpPerGauge();
            // バーの幅を、現在の経験値に置き換えて調整
            oneGaugeFactor = oneGaugeFactor > 1 ? 1 : oneGaugeFactor;
            transform.localScale = new Vector3(oneGaugeFactor, 1f, 1f);
        }
    }

    void ClearTransitionData()
    {
        // Adds the whole gainExp, not addedExp, so the base total reaches the target even if the
        // animation stopped at max level.
        this.jobTotalExp += this.gainExp;
        this.addedExp = 0;
        this.purposeAddedExp = 0;
        this.gainExp = 0;
        this.levelUpEvent = null;
        this.endEvent = null;
        this.currentTransition = null;
    }

    void OnFinish()
    {
        // endEvent runs before the reset, while gainExp and addedExp still hold this animation's
        // values.
        if (this.endEvent != null)
        {
            endEvent();
        }
        this.IsUpdate = false;
        UpdateScale();
        ClearTransitionData();
    }

    void OnDestroy()
    {
        if (currentTransition != null)
        {
            currentTransition.Skip();
            currentTransition = null;
        }
    }

    void Update()
    {
        // Stops advancing when paused, once the full gain is reached or at max level. The bar's
        // scale comes from the tween, not from here.
        if (!IsUpdate || addedExp >= gainExp || IsLevelMax(Level))
        {
            return;
        }

        // Speed is one gauge per TransitionTime seconds. A 50-exp gauge with TransitionTime 1.2
        // moves about 0.67 exp in a 0.016 s frame, never past purposeAddedExp.
        addedExp = Mathf.MoveTowards(addedExp, purposeAddedExp, GetExpPerGauge() / TransitionTime * Time.deltaTime);

        if (callbackPerUpdate != null)
        {
            callbackPerUpdate();
        }
    }

    /// <summary>
    /// レベルアップを起こしながら、ゲージをながす
    /// </summary>
    void StartBarScaling(int lv)
    {
        currentTransition = null;
        // Snaps addedExp to the end of the finished segment, discarding any lag left by Update.
        addedExp = purposeAddedExp;

        // 当たらしいレベルがあるなら、レベルアップを実施
        if (Level > lv)
        {
            LevelUp(CurrentTotalExp);
        }

        UpdateScale();

        if (!IsUpdate)
        {
            return;
        }

        if (addedExp >= gainExp || IsLevelMax(Level))
        {
            // アニメーション終了時
            OnFinish();
            return;
        }

        // ****アニメーションの準備を行う
        var currentLv = Level;
        int restGainExp = this.gainExp - purposeAddedExp;

        // 次のレベルに必要な分のみのゲージにする
        int nextGainExp = Mathf.Min(restGainExp, ExpOfUntilNextLv);
        // Example: level 4 spans 100 to 150, CurrentTotalExp is 120 and 80 exp remain.
        // ExpOfUntilNextLv is 30, so this segment adds 30.
        purposeAddedExp += nextGainExp;

        // バーの割合
        // 現在のジョブ経験値 - 現在のレベルの必要経験値
        int leftOfNextLvExp = (int)CurrentTotalExp - GetTotalExp(currentLv);
        // *経験値の割合
        float leftOfNextLvFactor = (float)leftOfNextLvExp / (float)GetExpPerGauge();
        // ゲージのバーの割合
        float limitScale = (float)nextGainExp / (float)GetExpPerGauge();
        // Continuing the example: the bar starts at 20 / 50 = 0.4 and grows by 30 / 50 = 0.6 to
        // 1.0, so the tween lasts 1.2 * 0.6 = 0.72 s. On completion Level becomes 5 and LevelUp
        // receives 150.
        float limitX = Mathf.Clamp(leftOfNextLvFactor + limitScale, 0f, 1f);
        // Scale
        Vector3 limitScaleVec = new Vector3(limitX, 1f, 1f);

        currentTransition = Jalvezo.Common.TransitionManager.Instance
            .ScaleTo(this.gameObject, limitScaleVec, TransitionTime * limitScale, () => 
        {
            // The callback passes the level captured before this segment, which the next call
            // compares with the new Level.
            StartBarScaling(currentLv);
        });
    }
}
