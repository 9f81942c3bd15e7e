/*
 * Base behaviour for an HP gauge that eases a slider toward the latest HP ratio and can tint and
 * shake it when damage is taken. A subclass passes the current HP to UpdateHp each frame. UpdateHp
 * stores it, IsUpdateHp detects a changed ratio and arms the colour and quake effects, UpdateQuake
 * moves the transform, and then the displayed value is lerped and drawn. maxHp must be set before
 * the first call because remainHpValue divides by it. Awake records the resting local position
 * that quake offsets are added to and restored to.
 */
using UnityEngine;

public class HpBarTransitionBase : MonoBehaviour
{
    [SerializeField]
    [ObjectLabel("バー表示用スライダー", typeof(UISlider))]
    protected UISlider slider = null;

    [SerializeField]
    [BoolLabel("被ダメージ時に色を変更")]
    protected bool isChangeColor = false;

    [SerializeField]
    [BoolLabel("被ダメージ時に振動")]
    protected bool isEnableQuake = false;

    /// <summary>
    /// 現在のHPゲージのズレを補正する時間
    /// </summary>
    public static readonly float InterpolationTime = 0.35f;

    /// <summary>
    /// HPゲージの色が変わる時間
    /// </summary>
    public static readonly float GaugeColorChangeTime = 0.2f;

    /// <summary>
    /// HPゲージが振動する時間
    /// </summary>
    public static readonly float QuakeTime = 0.4f;

    /// <summary>
    /// HPゲージが振動する速度
    /// </summary>
    public static readonly float QuakeSpeed = 4f;

    /// <summary>
    /// HPゲージが反射する際のブレ
    /// </summary>
    public static readonly float RefrectionRandomValue = 0.5f;

    /// <summary>
    /// 震度の大きさ
    /// </summary>
    public static readonly float QuakeAmplitude = 10f;

    protected int maxHp = 0;
    protected int currentHp = 0;

    /// <summary>
    /// currentHpValue is the latest target ratio, viewHpValue is what the slider shows, and
    /// deltaTime is the time since the target last changed, used as lerp progress; both ratios
    /// start at full.
    /// </summary>
    protected float currentHpValue = 1.0f;
    protected float viewHpValue = 1.0f;
    protected float deltaTime = 0.0f;

    /// <summary>
    /// quakeRemainTime counts down, with zero meaning idle; offsetScalaValue is a signed counter
    /// that bounces between about plus and minus QuakeAmplitude; directionRadian is the heading the
    /// gauge drifts along.
    /// </summary>
    protected float quakeRemainTime = 0;
    protected float offsetScalaValue = 0;
    protected float directionRadian = 0;
    protected Vector3 defaultPosion = Vector3.zero;

    protected Vector3 positionOffset = Vector3.zero;
    protected float moveValue = QuakeSpeed;

    protected float remainHpValue
    {
        get
        {
            // Float division, so with maxHp 200 and currentHp 50 the ratio is 0.25.
            return currentHp / (float)maxHp;
        }
    }

    protected virtual void
        IsUpdateHp()
    {

        float HpValue = remainHpValue;

        // Exact float equality is what stops re-triggering; any change, up or down, resets the
        // lerp timer below.
        if (currentHpValue == HpValue) {
            // HP最新値を取得できなかったのでバーの更新を行わない
            return;
        }
        // Only a drop in the ratio counts as damage; healing updates the target without tint or
        // shake.
        if (currentHpValue > HpValue) {
            if (isChangeColor) {
                UpdateHpBarColor(Color.red);
            }
            if (isEnableQuake) {
                // 新規ヒットの場合はランダムに飛ばす
                if (quakeRemainTime == 0) {
                    directionRadian = Random.Range(-Mathf.PI, Mathf.PI);
                }
                // 同じ動きに上書き
                quakeRemainTime = QuakeTime;
            }
        }
        currentHpValue = HpValue;
        // Restarting the timer makes each new target ease in over InterpolationTime from wherever
        // the bar currently sits.
        deltaTime = 0.0f;
    }

    protected virtual void
        UpdateQuake()
    {
        if (quakeRemainTime == 0) {
            return;
        }
        // A frame's delta can overshoot past zero, so the negative case snaps every quake field
        // and the position back to rest.
        quakeRemainTime -= Time.deltaTime;
        if (quakeRemainTime < 0) {
            quakeRemainTime = 0.0f;
            offsetScalaValue = 0;
            directionRadian = 0;
            moveValue = QuakeSpeed;
            transform.localPosition = defaultPosion;
            positionOffset = Vector3.zero;
        } else {
            // With QuakeSpeed 4 and amplitude 10 the counter runs 4, 8, 12, flips, then 8, 4, 0,
            // -4, -8, -12 and flips again, so each leg lasts a few frames.
            offsetScalaValue += moveValue;

            if (Mathf.Abs(offsetScalaValue) >= QuakeAmplitude) {
                // 折り返しのタイミング
                moveValue *= -1;

                RefrectRadian();
            }

            // ゲージの揺れを補正
            positionOffset.x += QuakeSpeed * Mathf.Sin(directionRadian);
            // The offset grows by QuakeSpeed along directionRadian every frame whatever the sign
            // of moveValue; the gauge only turns back because RefrectRadian reverses the heading.
            positionOffset.y += QuakeSpeed * Mathf.Cos(directionRadian);

            transform.localPosition = defaultPosion + positionOffset;
        }
    }

    protected virtual bool
        UpdateHp(int currentHp)
    {
        // Returns true while the shown value still differs from the target, so the caller can tell
        // the bar is still animating.
        this.currentHp = currentHp;

        IsUpdateHp();

        UpdateQuake();

        // Once deltaTime reaches InterpolationTime the factor is clamped to 1, viewHpValue becomes
        // exactly the target, and the next call returns false.
        if (currentHpValue != viewHpValue) {
            deltaTime += Time.deltaTime;

            // Each frame lerps from the already-moved view value, so the motion eases out rather
            // than being linear; at 0.175 s of 0.35 s it covers half of the remaining gap.
            viewHpValue = Mathf.Lerp(viewHpValue, currentHpValue, Mathf.Min(1.0f, deltaTime / InterpolationTime));

            UpdateHpBar();
            if (isChangeColor) {
                // A blue channel below 1 signals that the red damage tint is still on; white
                // returns once 0.2 s (GaugeColorChangeTime) have passed since the last HP change.
                if (slider.foregroundWidget.color.b < 1.0f) {
                    // アニメーション比
                    var animationRate = deltaTime / GaugeColorChangeTime;
                    if (animationRate >= 1.0f) {
                        UpdateHpBarColor(Color.white);
                    }
                }
            }

            return true;
        }
        return false;
    }

    protected virtual void UpdateHpBar()
    {
        slider.value = viewHpValue;
    }

    protected virtual void UpdateHpBarColor(Color color)
    {
        slider.foregroundWidget.color = color;
    }

    private void
        RefrectRadian()
    {
        // Turns the heading by half a circle and then adds up to ±0.5 rad of jitter; for example,
        // 1.0 becomes about -2.14 plus jitter.
        directionRadian += directionRadian > 0 ? -Mathf.PI : Mathf.PI;
        float randomValue = Random.Range(-RefrectionRandomValue, RefrectionRandomValue);
        directionRadian += randomValue;

        // Wraps the heading back into about [-π, π]: 3.3 becomes 3.3 - 2π ≈ -2.98.
        if (directionRadian > Mathf.PI) {
            directionRadian = -Mathf.PI + directionRadian - Mathf.PI;
        } else if (directionRadian < -Mathf.PI) {
            directionRadian = Mathf.PI + directionRadian + Mathf.PI;
        }
    }

    void Awake()
    {
        // 現在値取っておく
        defaultPosion = transform.localPosition;
    }
}
