/*
 * Counts a coin label up from the shown amount to a target amount. Set and AddCoin add to the
 * target and recompute a per-frame step so the remaining gap closes in about addTime seconds at
 * the current frame time. StartUpdate, which follows Set, or AddCoin itself switches on IsUpdate,
 * and Update then advances the shown value each frame until it reaches the target. SetAmount skips
 * straight to the target.
 */
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// クエスト結果シーンでのコイン進捗を制御します
/// </summary>
public class ResultCoinController : MonoBehaviour
{
    /// <summary>経験値spアクティベートのエフェクトPath</summary>
    private static readonly string EffectActivateEffectPrefab = "Default/Effects/Prefabs/Home/QuestResult/2120101100/2120101100";
    /// <summary>経験値spアクティベートのオフセット</summary>
    private static readonly Vector3 EffectActivateEffectOffset = new Vector3(100, -10, 0);

    /// <summary>
    /// 獲得コインを反映するラベル
    /// inspecter用
    /// </summary>
    [ObjectLabel("獲得コインを反映するラベル", typeof(UILabel))]
    [SerializeField]
    private UILabel coinLabel;
    /// <summary>
    /// コインの獲得にかかる時間
    /// </summary>
    [FloatLabel("コインの獲得にかかる時間")]
    [SerializeField]
    private float addTime = 2f;

    /// <summary>このコンポーネントが動作中かどうか</summary>
    public bool IsUpdate { get; set; }

    /// <summary>画面に反映されるコインの量</summary>
    private float currentCoin;
    /// <summary>コインアニメーションによって表示される予定のコイン量</summary>
    private int amountCoin;
    /// <summary>１フレームで増加するコインの量</summary>
    private float addValue;
    /// <summary>アニメーション開始に合わせてエフェクトを表示するかどうか</summary>
    private bool isEffectActivate;

    /// <summary>
    /// コインアニメーションを追加する
    /// </summary>
    /// <param name="value">獲得したコインの量</param>
    public void Set(int value)
    {
        // 値が無いものは表示しない
        if (value == 0)
        {
            // A zero amount leaves the target, step and effect flag untouched.
            return;
        }

        amountCoin += value;
        int count = amountCoin - (int)currentCoin;
        // The step uses the frame time at the moment of the call. For example, a gap of 600 with
        // addTime 2 and a 1/60 s frame gives 120 frames at 5 coins per frame.
        addValue = count / (addTime / Time.deltaTime);
        isEffectActivate = false;
    }

    /// <summary>
    /// コインアニメーションを追加する
    /// </summary>
    /// <param name="value">獲得したコインの量</param>
    /// <param name="rate">獲得コインの倍率</param>
    public void Set(int value, float rate)
    {
        // 値が無いものは表示しない
        if (value == 0)
        {
            return;
        }

        amountCoin += value;
        int count = amountCoin - (int)currentCoin;
        addValue = count / (addTime / Time.deltaTime);
        // The bonus effect is flagged only for a rate strictly above 1, and it is consumed by the
        // next StartUpdate.
        isEffectActivate = rate > 1 ? true : false;
    }

    /// <summary>
    /// アニメーションを開始し目的の値へ遷移させる
    /// </summary>
    public void StartUpdate()
    {

        //表示上の値が実際の値より小さければアニメーションを開始します
        if (amountCoin - (int)currentCoin > 0)
        {
            // Counting starts only when the target is ahead of the truncated shown value.
            IsUpdate = true;
            if (isEffectActivate)
            {
                ShowEffectActivateEffect();
                // The flag is cleared so a later StartUpdate does not replay the effect.
                isEffectActivate = false;
            }
            SoundManager.Instance.PostEvent(SoundEvents.Se.Result.PlayGoldCountUp);
        }
    }

    /// <summary>
    /// 獲得量を追加する
    /// </summary>
    /// <param name="value">追加量</param>
    public void AddCoin(int value)
    {
        // 値が無いものは表示しない
        if (value == 0)
        {
            return;
        }

        amountCoin += value;
        int count = amountCoin - (int)currentCoin;
        addValue = count / (addTime / Time.deltaTime);

        // Unlike Set, this starts counting at once, with no effect or StartUpdate call.
        IsUpdate = true;
    }

    /// <summary>
    /// 変化量をゼロにし、変化した量を即反映する
    /// </summary>
    public void SetAmount()
    {
        // Does nothing when already at the target, so no sound plays in that case.
        if (currentCoin < amountCoin)
        {
            currentCoin = amountCoin;
            IsUpdate = false;
            // The "0." format prints the value as a whole number with no decimals.
            coinLabel.text = currentCoin.ToString("0.");
            SoundManager.Instance.PostEvent(SoundEvents.Se.Result.PlayGoldCountUp);
        }
    }

    /// <summary>
    /// 経験値sp発動のエフェクト
    /// </summary>
    private void ShowEffectActivateEffect()
    {
        EffectManager.Instance.Play(EffectActivateEffectPrefab, gameObject, EffectActivateEffectOffset);
        SoundManager.Instance.PostEvent(SoundEvents.Se.Result.PlaySkillBonus);
    }
    #region
    void Awake()
    {
        // The label starts at zero before any amount is set.
        coinLabel.text = "0";
        IsUpdate = false;
    }

    void Update()
    {
        //アクティブならコイン量の値を変化させて表記する
        if (IsUpdate)
        {
            currentCoin += addValue;
            // The overshoot is clamped. For example, a shown value of 597 with a step of 5 reaches
            // 602, which is set back to 600, and counting stops with a sound.
            if (amountCoin <= (int)currentCoin)
            {
                currentCoin = amountCoin;
                IsUpdate = false;
                SoundManager.Instance.PostEvent(SoundEvents.Se.Result.PlayGoldCountUp);
            }
                
            // The label is refreshed every active frame, including the frame that clamps to the
            // target.
            coinLabel.text = currentCoin.ToString("0.");
        }
    }
    #endregion
}
