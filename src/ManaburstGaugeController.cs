/*
 * Drives the mana burst gauge slider and a max-state effect object. UpdateManaburstStatus plays
 * either the max effect and sound or, for a positive value, the charge effect and sound, and then
 * sets the slider from QuestChainManager's current value. DirectSetManaburstStatus sets both with
 * no effects or sound. Once Init has stored the puzzle controller, Update keeps the max object's
 * active state equal to the controller's CanInvokeManaburst each frame, so it can override what
 * either method set.
 */
using static Jalvezo.Common.SoundEvents.Se.Quest;
using UnityEngine;

/// <summary>
/// マナバーストのゲージ及び、エフェクト表示を制御するコンポーネント
/// </summary>
public class ManaburstGaugeController : MonoBehaviour
{
    /// <summary>
    /// MAX演出のエフェクトの表示位置
    /// </summary>
    protected static readonly Vector3 EffectPosition = new Vector3(-4, 0, 0);

    /// <summary>
    /// マナバーストのゲージ
    /// </summary>
    [ObjectLabel("マナバーストゲージ", typeof(UISlider))]
    [SerializeField]
    protected UISlider manaburstGauge;

    /// <summary>
    /// MAX演出で表示するエフェクト
    /// </summary>
    [ObjectLabel("MAXアピールエフェクト", typeof(GameObject))]
    [SerializeField]
    protected GameObject maxEffect;

    /// <summary>
    /// パズルを制御するオブジェクト
    /// </summary>
    protected QuestPuzzleCtrl puzzleController;

    #region PublicMethods

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="puzzleController">パズル制御コンポーネント</param>
    public void Init(QuestPuzzleCtrl puzzleController)
    {
        this.puzzleController = puzzleController;
    }

    /// <summary>
    /// ゲージの状態を更新
    /// </summary>
    /// <param name="value">ゲージの値</param>
    public void UpdateManaburstStatus(float value)
    {
        if (QuestChainManager.Instance.CanBeginManaBurst)
        {
            maxEffect.SetActive(true);

            // The spawned effect is placed at EffectPosition in local space under this object.
            GameObject effectObject = QuestEffectManager.Instance.ManaburstGaugeMaxEffect(gameObject);
            effectObject.transform.localPosition = EffectPosition;

            SoundManager.Instance.PostEvent(Common.PlayManaBurstGaugeMax);
        }
        else
        {
            maxEffect.SetActive(false);

            // Only a positive value plays the charge effect and sound; zero or a negative value
            // just hides the max object.
            if (value > 0)
            {
                QuestEffectManager.Instance.ManaburstChargeEffect(gameObject);
                SoundManager.Instance.PostEvent(Common.PlayManaBurstGaugeUp);
            }
        }
        // The slider takes the manager's current value, not the argument.
        manaburstGauge.value = QuestChainManager.Instance.ManaburstValue;
    }

    public void DirectSetManaburstStatus(float value)
    {
        // Unlike UpdateManaburstStatus, this writes the given value straight to the slider.
        maxEffect.SetActive(QuestChainManager.Instance.CanBeginManaBurst);
        manaburstGauge.value = value;
    }

    #endregion PublicMethods

    #region UnityMessages

    /// <summary>
    /// Update
    /// </summary>
    protected void Update()
    {
        if (puzzleController == null)
        {
            return;
        }

        // マナバーストゲージの状態を更新する
        if (puzzleController.CanInvokeManaburst != maxEffect.activeSelf)
        {
            // Changes only when the states differ, avoiding a SetActive call every frame.
            maxEffect.SetActive(puzzleController.CanInvokeManaburst);
        }
    }

    #endregion UnityMessages
}
