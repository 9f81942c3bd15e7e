/*
 * Keeps one lazily created shared record of the current attack sequence. It tracks the chain
 * count, the running chain and mana multipliers, and a mana burst charge capped at 1. Callers add
 * painted panels to CurrentUnitCounter. Each Chain or EndOperation call then turns that count into
 * a ChainRateInfo through RegisterInfo, which stores it, adds charge unless the step is a mana
 * burst, and resets the panel count. Init restores counters, the previous and total rates and the
 * stored infos between sequences, and Release drops the instance. Static helpers map panel counts,
 * chain counts and attack rates to effect and sound levels.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チェインによる攻撃倍率を管理する。
/// </summary>
public class QuestChainManager
{
    /// <summary>
    /// 単一性のクラス
    /// </summary>
    private static QuestChainManager instance;
    /// <summary>
    /// The instance is created on first access and reused until Release clears the static field.
    /// </summary>
    public static QuestChainManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new QuestChainManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 一体ずつの攻撃率クラス
    /// </summary>
    public class ChainRateInfo
    {
        public ChainRateInfo(int panelCount, float rate)
        {
            PanelCount = panelCount;
            BaseRate = rate;
            // A zero panel count makes each of the three values fall back to its Min constant
            // instead of a scaled one. Otherwise ManaRate grows with the raw panel count, while
            // ChainRate and the burst charge grow with BaseRate. For example, 10 panels give a
            // ManaRate of 10 times AttackTotalManaRate.
            ManaRate = PanelCount != 0 ? panelCount * QuestConstantManager.Instance.AttackTotalManaRate : QuestConstantManager.Instance.AttackTotalManaRateMin;
            ChainRate = PanelCount != 0 ? QuestConstantManager.Instance.AttackChainRate * BaseRate : QuestConstantManager.Instance.AttackChainRateMin;
            ManaBurstChargeValue = PanelCount != 0 ? QuestConstantManager.Instance.ChainChargeManaBurst * BaseRate : QuestConstantManager.Instance.ChainChargeManaBurstMin;
        }

        public int PanelCount { get; private set; }
        public float BaseRate { get; private set; }

        public float ManaRate { get; private set; }
        public float ChainRate { get; private set; }

        public float ManaBurstChargeValue { get; private set; }
    }

    /// <summary>
    /// 現在のチェイン数
    /// </summary>
    private int chainCounter = 1;
    /// <summary>
    /// Starts at 1 and Init puts it back to 1. Chain increments it once per call; EndOperation
    /// leaves it unchanged.
    /// </summary>
    public int ChainCounter
    {
        get { return chainCounter; }
        private set { chainCounter = value; } 
    }
    
    /// <summary>
    /// チェインに必要なチェイン情報を持つリスト
    /// </summary>
    private List<ChainRateInfo> chainInfo = new List<ChainRateInfo>();

    /// <summary>
    /// 累計値を持つパネル数
    /// </summary>
    private int currentUnitCounter;
    /// <summary>
    /// Publicly settable panel accumulator for the current step. RegisterInfo reads it, adds it to
    /// GetTotalCounter and sets it back to 0.
    /// </summary>
    public int CurrentUnitCounter
    {
        get { return currentUnitCounter; }
        set { currentUnitCounter = value; }
    }
    private int getTotalCounter;
    public int GetTotalCounter
    {
        get { return getTotalCounter; }
        private set { getTotalCounter = value; }
    }

    /// <summary>
    /// 前回の攻撃保存用
    /// </summary>
    private float prevManaRate = 1.0f;
    /// <summary>
    /// Together with prevManaRate, this holds the totals captured at the start of each Chain call,
    /// which GetLatestAttackRateRise compares against.
    /// </summary>
    private float prevChainRate = 1.0f;

    /// <summary>
    /// マナバーストのチャージ量
    /// </summary>
    private float manaburstValue;
    public float ManaburstValue
    {
        get { return manaburstValue; }
        private set
        {
            // Only an upper clamp is applied, so values above 1.0 are stored as 1.0 and negatives
            // pass through. The event fires only when the stored value actually changes, so
            // repeated pushes at the cap raise no event.
            value = Mathf.Min(1.0f, value);
            if (manaburstValue != value)
            {
                manaburstValue = value;
                if (manaburstValueChangeEvent != null)
                    manaburstValueChangeEvent(manaburstValue);
            }
        }
    }

    /// <summary>
    /// 値変化時のイベント管理
    /// </summary>
    private System.Action<float> manaburstValueChangeEvent;
    /// <summary>
    /// Replaces any earlier listener rather than adding to it, so only one callback is held at a
    /// time; passing null removes it.
    /// </summary>
    public void SetManaBurstValueChangeEvent(System.Action<float> manaburstValueChangeEvent)
    {
        this.manaburstValueChangeEvent = manaburstValueChangeEvent;
    }

    /// <summary>
    /// マナバーストが出せるかどうか
    /// </summary>
    public bool CanBeginManaBurst
    {
        // Becomes true exactly when the charge has reached the 1.0 cap enforced by the setter.
        get { return 1.0f <= manaburstValue; }
    }

    /// <summary>
    /// チェインによる倍率
    /// </summary>
    public float TotalChainRate { get; private set; }

    /// <summary>
    /// フィーバー率
    /// </summary>
    public float TotalManaRate { get; private set; }

    /// <summary>
    /// ブースト率
    /// </summary>
    public float BoostRate { get; set; }

    /// <summary>
    /// 総倍率値
    /// </summary>
    public float TotalRate { get { return TotalChainRate * TotalManaRate + BoostRate; } }

    /// <summary>
    /// チェインを開始したキャラクター
    /// </summary>
    public QuestCharacterUnit StartCharacter { get; private set; }

    /// <summary>
    /// チェイン率を初期化
    /// </summary>
    public void Init()
    {
        // ManaburstValue, BoostRate and StartCharacter are not touched here, so the burst charge
        // carries over from one sequence to the next.
        chainCounter = 1;
        getTotalCounter = 0;
        currentUnitCounter = 0;
        prevManaRate = 1.0f;
        prevChainRate = 1.0f;
        TotalManaRate = 1.0f;
        TotalChainRate = 1.0f;
        chainInfo.Clear();
    }

    /// <summary>
    /// 前回の攻撃レート変化量を確認
    /// </summary>
    public float GetLatestAttackRateRise()
    {
        // Rise of the rate product since the last Chain snapshot. For example, totals of 1.5 and
        // 1.2 give 1.8, and previous values of 1.0 and 1.0 give 1.0, so the rise is 0.8.
        // EndOperation does not refresh the snapshot, so afterwards this also includes the final
        // step.
        return TotalManaRate * TotalChainRate - (prevManaRate * prevChainRate);
    }

    /// <summary>
    /// Autoの攻撃レートを設定
    /// </summary>
    public void SetAutoAttackRate(float rate)
    {
        // Writes the mana total directly, without registering a ChainRateInfo or touching charge
        // or panel counters.
        TotalManaRate = rate;
    }

    /// <summary>
    /// マナ倍率を覚えておく
    /// </summary>
    public void Chain(QuestCharacterUnit unit, bool isManaburst)
    {
        // 前回の攻撃率に
        prevManaRate = TotalManaRate;
        // The snapshot must be taken before RegisterInfo and the additions below; otherwise
        // GetLatestAttackRateRise would compare the new totals with themselves and report 0.
        prevChainRate = TotalChainRate;

        var info = RegisterInfo(isManaburst);

        TotalChainRate += info.ChainRate;
        TotalManaRate += info.ManaRate;

        chainCounter++;
    }

    /// <summary>
    /// 操作を始めるキャラクターを指定する
    /// </summary>
    /// <param name="unit"></param>
    public void StartOperation(QuestCharacterUnit unit)
    {
        StartCharacter = unit;
    }

    public void EndOperation(QuestCharacterUnit unit, bool isManaburst)
    {
        var info = RegisterInfo(isManaburst);

        // A count of 1 means the info just registered is the only one since Init: no Chain
        // happened, so the chain multiplier drops back to 1. Here chainInfo[0] is that same info,
        // and with no panels the mana total is forced to 1 instead of receiving the Min fallback.
        if (chainInfo.Count == 1)
        {
            // チェインじゃないから
            TotalChainRate = 1.0f;

            // ペインティングしていなかったらマナなしに
            if (chainInfo[0].PanelCount <= 0)
            {
                TotalManaRate = 1.0f;
            }
            else
            {
                TotalManaRate += info.ManaRate;
            }
        }
        else
        {
            // When several steps exist, the final step contributes like a Chain call but without a
            // snapshot or a counter increment.
            TotalChainRate += info.ChainRate;
            TotalManaRate += info.ManaRate;
        }
    }

    /// <summary>
    /// マナバーストのダメージ値
    /// </summary>
    public void SetManaburst(float value)
    {
        // Goes through the property setter, so the 1.0 clamp and the change event both apply.
        ManaburstValue = value;
    }

    public enum EffectRate
    {
        Weak,
        Normal,
        Strong,
        VeryStrong
    }

    /// <summary>
    /// パネルの数からエフェクトの効果率を取得
    /// </summary>
    public static EffectRate GetEffectRate(int panelCount)
	{
        // ペイント数から倍率を取得
        float rate = GetRateByPanelCount(panelCount);

        // 閲覧範囲を取得
        // 最小は最初のペインティング
        float minRange = GetRateByPanelCount(QuestConstantManager.Instance.BasePanelCountMin);
        // The upper bound uses 70% of BasePanelCountMax, truncated to int. When BasePanelCountMin
        // is positive, minRange works out to 1.0 (base 1, boost 0), so any count below that
        // minimum is Weak. This method never returns VeryStrong.
        float maxRange = GetRateByPanelCount((int)(QuestConstantManager.Instance.BasePanelCountMax * 0.7f));

        if (rate < minRange)
        {
            return EffectRate.Weak;
        }

        if (rate > maxRange)
        {
            return EffectRate.Strong;
        }

        return EffectRate.Normal;
	}

    /// <summary>
    /// チェインの数から効果率を取得
    /// </summary>
    public static EffectRate GetEffectRateByChain(int chainCount)
    {
        const int LowReachTheeChain = 7;

        // Below 4 chains gives Weak, 4 to 6 gives Normal, and 7 or more gives Strong.
        if (chainCount < 4)
        {
            return EffectRate.Weak;
        }

        if (chainCount < LowReachTheeChain)
        {
            return EffectRate.Normal;
        }

        return EffectRate.Strong;
    }

    /// <summary>
    /// 攻撃値から効果率を取得
    /// </summary>
    public static EffectRate GetEffectRateByAttackRate(float rate)
    {
        const float StrongRateRange = 0.5f;

        // Strictly above 0.5 is Strong, so exactly 0.5 stays Normal.
        if (StrongRateRange < rate)
        {
            return EffectRate.Strong;
        }

        return EffectRate.Normal;
    }

    /// <summary>
    /// トータル攻撃値から効果率を取得
    /// </summary>
    public static EffectRate GetEffectRateByTotalAttackRate(float rate)
    {
        const float StrongRateRange = 3;
        const float VeryStrongRateRange = 5;
        
        // Above 5 gives VeryStrong, (3, 5] gives Strong, (2, 3] gives Normal, and everything else,
        // including 2 and below, gives Weak. For example, 3.0 is Normal and 3.01 is Strong.
        if (VeryStrongRateRange < rate)
        {
            return EffectRate.VeryStrong;
        }

        if (StrongRateRange < rate && rate <= VeryStrongRateRange)
        {
            return EffectRate.Strong;
        }

        if (2 < rate && rate <= StrongRateRange)
        {
            return EffectRate.Normal;
        }

        return EffectRate.Weak;
    }
    
    /// <summary>
    /// チェインレベルの数
    /// </summary>
    public enum SoundRate
    {
        Level1,
        Level2,
        Level3,
        Level4,
        Level5
    }
    
    /// <summary>
    /// チェインから倍率を取得
    /// </summary>
    public static SoundRate GetSoundRate(int chainCount)
	{
        // Buckets of three chains: 1–3 Level1, 4–6 Level2, 7–9 Level3, 10–12 Level4, and 13 or
        // more Level5.
        if (chainCount < 4)
        {
            return SoundRate.Level1;
        }

        if (chainCount < 7)
        {
            return SoundRate.Level2;
        }

        if (chainCount < 10)
        {
            return SoundRate.Level3;
        }

        if (chainCount < 13)
        {
            return SoundRate.Level4;
        }

        return SoundRate.Level5;
	}

    public static void Release()
    {
        // The next Instance access builds a new object with default field values, including a zero
        // burst charge and no listener.
        instance = null;
    }

    /// <summary>
    /// チェインへの影響を登録する
    /// </summary>
    private ChainRateInfo RegisterInfo(bool isManaburst)
    {
        // Built from the panels accumulated since the previous registration. The charge it carries
        // is then added to ManaburstValue only on non-burst steps.
        ChainRateInfo info = new ChainRateInfo(CurrentUnitCounter, GetRateByPanelCount(CurrentUnitCounter));
        chainInfo.Add(info);

        // マナバーストの影響
        ManaburstValue += isManaburst ? 0 : info.ManaBurstChargeValue;

        // 累算情報（パネル情報）はリセット
        GetTotalCounter += CurrentUnitCounter;
        // Cleared so the next step counts only panels painted after this one.
        CurrentUnitCounter = 0;

        return info;
    }

    /// <summary>
    /// パネル数による倍率係数を取得
    /// </summary>
    private static float GetRateByPanelCount(int panelCount)
    {
        // 最低ラインを超えた場合
        float baseRate = Mathf.Min(1.0f, (float)panelCount / QuestConstantManager.Instance.BasePanelCountMin);
        // 比率によるブースト
        float boostRate = Mathf.Min(1.0f, Mathf.Pow(Mathf.Max(0, panelCount - QuestConstantManager.Instance.BasePanelCountMin), 2) / Mathf.Pow(QuestConstantManager.Instance.BasePanelCountMax - QuestConstantManager.Instance.BasePanelCountMin, 2));

        // baseRate rises linearly and stops at 1 at BasePanelCountMin. boostRate grows
        // quadratically from 0 at Min to 1 at Max, so the sum ranges from 0 to 2. With Min 5 and
        // Max 15, 3 panels give 0.6, and 10 panels give 1 + 25/100 = 1.25.
        return baseRate + boostRate;
    }
}
