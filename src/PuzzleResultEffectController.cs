/*
 * Counts mana and chain numbers up on the result labels and starts the attack-rate effect. The
 * three-argument SetValue zeroes the labels at once and stores the target counts only after a
 * delay through TimeManager. Update then sees nonzero targets and raises each label from 0 toward
 * its target over CountUpTime. It plays a tick sound on each change and a finish sound when a
 * label reaches its target, and then resets that target to zero. The attack-rate-only overload
 * just passes the rounded percentage on.
 */
using static Jalvezo.Common.SoundEvents.Se.Quest;
using UnityEngine;

/// <summary>
/// リザルト画面でのエフェクトの制御コンポーネント
/// </summary>
public class PuzzleResultEffectController : MonoBehaviour
{
    /// <summary>
    /// カウントアップにかける時間
    /// </summary>
    protected static readonly float CountUpTime = 0.3f;

    /// <summary>
    /// カウントアップまでの遅延時間
    /// </summary>
    protected static readonly float DelayCountUp = 0.5f;

    /// <summary>
    /// CHAINの文字列
    /// </summary>
    protected static readonly string LabelTextChain = "CHAIN";

    /// <summary>
    /// CHAINSの文字列
    /// </summary>
    protected static readonly string LabelTextChains = "CHAINS";

    /// <summary>
    /// マナ数のラベル
    /// </summary>
    [ObjectLabel("マナ数のラベル", typeof(UILabel))]
    [SerializeField]
    protected UILabel manaCountLabel;

    /// <summary>
    /// チェイン数のラベル
    /// </summary>
    [SerializeField]
    [ObjectLabel("チェイン数のラベル", typeof(UILabel))]
    protected UILabel chainCountLabel;

    /// <summary>
    /// チェインの単位ラベル
    /// </summary>
    [SerializeField]
    [ObjectLabel("「chain」文字のラベル", typeof(UILabel))]
    protected UILabel chainLabel;

    /// <summary>
    /// 攻撃倍率の数値表示エフェクト
    /// </summary>
    [ObjectLabel("数値エフェクトコンポーネント", typeof(TotalAttackRateEffectController))]
    [SerializeField]
    protected TotalAttackRateEffectController attackRateEffectController;

    /// <summary>
    /// マナ数
    /// </summary>
    protected int manaCount;

    /// <summary>
    /// チェイン数
    /// </summary>
    protected int chainCount;

    /// <summary>
    /// 最後に表示したマナ数
    /// </summary>
    protected int lastManaCount;

    /// <summary>
    /// 最後に表示したチェイン数
    /// </summary>
    protected int lastChainCount;

    /// <summary>
    /// カウントアップ用タイマー
    /// </summary>
    protected float deltaTime;

    #region PublicMethods

    /// <summary>
    /// 設定値パターン１
    /// </summary>
    /// <param name="manaCount">マナ数.</param>
    /// <param name="chainCount">チェイン数.</param>
    /// <param name="attackRate">攻撃倍率.</param>
    public void SetValue(int manaCount, int chainCount, float attackRate)
    {
        // 加算演出を空開きにするためのハック
        manaCountLabel.text = "0";
        // Both labels read 0 during the delay, before counting starts.
        chainCountLabel.text = "0";
        // Resetting the last shown values lets the first nonzero step register as a change.
        lastChainCount = 0;
        lastManaCount = 0;
        // Only a count of exactly 1 takes LabelTextChain; 0 and anything above 1 take
        // LabelTextChains.
        chainLabel.text = chainCount == 1 ? LabelTextChain : LabelTextChains;
        deltaTime = 0.0f;
        // Update accumulates time only while a target is nonzero, so counting starts when this
        // callback runs after DelayCountUp seconds. The lambda captures the method's arguments.
        TimeManager.Instance.Add(DelayCountUp, () =>
        {
            this.manaCount = manaCount;
            this.chainCount = chainCount;
        });

        // 攻撃倍率の演出をする。
        int attackRatePercent = Mathf.RoundToInt(attackRate * 100);
        // This overload passes true, while the attack-rate-only overload passes false.
        attackRateEffectController.SetTotalRate(attackRatePercent, true);
    }

    /// <summary>
    /// 設定値パターン２
    /// </summary>
    /// <param name="attackRate">攻撃倍率.</param>
    public void SetValue(float attackRate)
    {
        // 攻撃倍率の演出をする。
        int attackRatePercent = Mathf.RoundToInt(attackRate * 100);
        // No labels or count-up state are touched here.
        attackRateEffectController.SetTotalRate(attackRatePercent, false);
    }

    #endregion PublicMethods

    #region UnityMessages

    /// <summary>
    /// 更新処理
    /// </summary>
    protected void Update()
    {
        // Idle until the delayed callback sets a target, and again once finished targets have been
        // reset to zero.
        if (manaCount > 0 || chainCount > 0)
        {
            deltaTime += Time.deltaTime;

            // マナ数の更新
            float rateAdd = Mathf.Min(1, deltaTime / CountUpTime);
            // Truncation means the shown value equals the target only when rateAdd reaches 1.
            int addManaNumber = (int)(manaCount * rateAdd);
            if (lastManaCount != addManaNumber)
            {
                SoundManager.Instance.PostEvent(Common.PlayChainCount);
                lastManaCount = addManaNumber;
                manaCountLabel.text = addManaNumber.ToString();
                if (addManaNumber == manaCount)
                {
                    SoundManager.Instance.PostEvent(Common.PlayChainCountFinish);
                    // Zeroing the target marks this count as finished.
                    manaCount = 0;
                }
            }

            // チェイン数を更新
            int addChainCount = (int)(chainCount * rateAdd);
            if (lastChainCount != addChainCount)
            {
                SoundManager.Instance.PostEvent(Common.PlayChainCount);
                lastChainCount = addChainCount;
                chainCountLabel.text = addChainCount.ToString();
                if (addChainCount == chainCount)
                {
                    SoundManager.Instance.PostEvent(Common.PlayChainCountFinish);
                    // Same completion step as for mana; both counts finish on the frame rateAdd
                    // reaches 1.
                    chainCount = 0;
                }
            }
        }
    }

    #endregion UnityMessages
}
