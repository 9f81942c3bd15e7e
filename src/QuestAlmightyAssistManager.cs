/*
 * Shows the almighty-panel assist: a highlight on each empty, blacked-out panel inside an almighty
 * panel's range, plus an arrow on the side of that panel facing the almighty panel. Effects come
 * from two pools of prefab instances. CreateEffect fills the pools up front, and they grow three
 * at a time when no idle instance is left. Init must run before CreateEffect or ShowAssistEffect,
 * because both read the panel controller. HideAssistEffect clears the per-panel flags and bit
 * masks and returns every pooled effect; it must run before each round of ShowAssistEffect calls,
 * because those calls compare against the flags.
 */
using System.Collections.Generic;
using Jalvezo.Utils;
using UnityEngine;

/// <summary>
/// クエストのアシスト管理
/// </summary>
public class QuestAlmightyAssistManager
{
    /// <summary> 必殺アシストエフェクトRef参照パス </summary>
    private static readonly string PanelEffectPath = "Default/Prefabs/Quest/AlmightyAssistPanelEffect";

    /// <summary> 矢印アシストエフェクトRef参照パス </summary>
    private static readonly string ArrowEffectPath = "Default/Prefabs/Quest/AlmightyAssistArrowEffect";

    /// <summary> 必殺アシストエフェクト初期生成数 </summary>
    private static readonly int DefaultPanelCreateCount = 15;

    /// <summary> 矢印アシストエフェクト初期生成数 </summary>
    private static readonly int DefaultArrowCreateCount = 20;

    /// <summary> 追加生成数 </summary>
    private static readonly int AddCreateCount = 3;

    /// <summary> 水平判定許容範囲 </summary>
    private static readonly float HorisontalTolerance = 0.01f;

    /// <summary> 水平回転 </summary>
    private static readonly float HorisontalRotate = 90.0f;

    /// <summary> 上段斜め方向の回転 </summary>
    private static readonly float ObliqueTopRotate = 150.0f;

    /// <summary> 下段斜め方向の回転 </summary>
    private static readonly float ObliqueBottomRotate = 30.0f;

    /// <summary>
    /// アシストの矢印エフェクト位置
    /// </summary>
    private enum ArrowEffectPosition
    {
        /// <summary>
        /// The values are distinct powers of two, so one int per panel
        /// (AlmightyAssistArrowEffectViewStatus) can record several directions at once. For
        /// example, Right (2) plus LeftTop (32) gives 34. None is 0 and matches no rotation case.
        /// </summary>
        None        = 0,
        RightTop    = 1,
        Right       = 2,
        RightBottom = 4,
        LeftBottom  = 8,
        Left        = 16,
        LeftTop     = 32,
    }

    /// <summary>
    /// エフェクトオブジェクト
    /// </summary>
    private class EffectObject
    {
        /// <summary> 使用フラグ </summary>
        protected bool isUsed = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EffectObject(GameObject obj)
        {
            // Every pooled instance starts inactive and unused, so a newly created effect shows
            // nothing until IsUsed is set to true.
            Object = obj;
            obj.SetActive(false);
        }

        /// <summary> 自分のゲームオブジェクト </summary>
        public GameObject Object { get; protected set; }

        /// <summary> 使用フラグ </summary>
        public bool IsUsed
        {
            get
            {
                return isUsed;
            }

            set
            {
                // SetActive runs only when the flag actually changes, so setting the same value
                // twice does nothing.
                if (isUsed != value)
                {
                    isUsed = value;
                    Object.SetActive(value);
                }
            }
        }
    }

    /// <summary>
    /// アシストエフェクトオブジェクト
    /// </summary>
    private class AssistEffectObject : EffectObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AssistEffectObject(GameObject obj)
            : base(obj)
        {
            // The arrow prefab must carry an AlmightyAssistArrowController, because
            // ShowArrowEffect calls Rotate on it for every position except None.
            Controller = obj.GetComponent<AlmightyAssistArrowController>();
        }

        /// <summary>コントローラー </summary>
        public AlmightyAssistArrowController Controller { get; protected set; }
    }

    /// <summary>
    /// The pools are only ever appended to and never shrink. IsUsed marks which entries are
    /// currently shown.
    /// </summary>
    private List<EffectObject> assistPanelEffects = new List<EffectObject>();
    private List<AssistEffectObject> assistArrowEffects = new List<AssistEffectObject>();
    /// <summary>
    /// This is set by Init. CreateEffect and the row and diagonal lookups in ShowAssistEffect read
    /// it.
    /// </summary>
    private QuestPanelCtrl panelController;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="panelController">パネル管理コンポーネント</param>
    public void Init(QuestPanelCtrl panelController)
    {
        this.panelController = panelController;
    }

    /// <summary>
    /// エフェクト生成
    /// </summary>
    public void CreateEffect()
    {
        // The first batch is parented to the first panels in the list, so the list needs at least
        // 20 panels. Each effect is moved onto its real panel when it is shown.
        List<QuestPanel> panels = panelController.Panels;

        // 矢印エフェクト
        if (assistArrowEffects.Count < DefaultArrowCreateCount)
        {
            // The prefab is loaded once per batch and then instantiated for each copy.
            UnityEngine.Object prefab = Resources.Load(ArrowEffectPath);

            for (int i = 0; i < DefaultArrowCreateCount; ++i)
            {
                GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
                Unity.AddChild(panels[i].gameObject, obj);
                assistArrowEffects.Add(new AssistEffectObject(obj));
            }
        }

        // 必殺アシストエフェクト
        if (assistPanelEffects.Count < DefaultPanelCreateCount)
        {
            // The panel effects follow the same pattern: 15 copies, made only while the pool holds
            // fewer than 15.
            UnityEngine.Object prefab = Resources.Load(PanelEffectPath);

            for (int i = 0; i < DefaultPanelCreateCount; ++i)
            {
                GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
                Unity.AddChild(panels[i].gameObject, obj);
                assistPanelEffects.Add(new EffectObject(obj));
            }
        }
    }

    /// <summary>
    /// アシストエフェクトを表示
    /// </summary>
    /// <param name="panel">指定パネル</param>
    public void ShowAssistEffect(QuestPanel panel)
    {
        List<QuestPanel> panels = null;

        // 対象のパネルを取得
        switch (panel.PanelColorType)
        {
            case QuestPanelColorType.AlmightyAround:
                panels = QuestPanelUtil.GetAroundPanels(panel);
                break;
            case QuestPanelColorType.AlmightyHorizontal:
                panels = panelController.GetHorisontalPanels(panel);
                break;
            case QuestPanelColorType.AlmightyRightOblique:
                panels = panelController.GetRightObliquePanels(panel);
                break;
            case QuestPanelColorType.AlmightyLeftOblique:
                panels = panelController.GetLeftObliquePanels(panel);
                break;
            default:
                // ここに来たらバグ
                break;
        }

        foreach (QuestPanel p in panels)
        {
            // A range list may contain null entries, and these are skipped.
            if (p == null)
            {
                continue;
            }
            
            // Only empty, blacked-out panels become targets. The test depends on p alone, so every
            // almighty panel whose range covers p reaches the same answer.
            bool isTarget = (p.OnUnit == null && p.IsBlackout);

            // HideAssistEffect clears this flag before each round, so the panel effect is placed
            // only the first time a panel becomes a target. A panel inside two almighty ranges
            // therefore gets a single highlight.
            if (p.IsShowAlmightyAssistEffect != isTarget)
            {
                p.IsShowAlmightyAssistEffect = isTarget;

                // 必殺アシストエフェクトを再生
                ShowPanelEffect(p);
            }

            // Panels that are not targets get no arrow.
            if (!isTarget)
            {
                continue;
            }

            // The arrow position comes from x and z relative to the almighty panel. A target to
            // the right in the same row gets Left, one to the right and above (larger z) gets
            // LeftBottom, and one to the left and below gets RightTop, so the arrow sits on the
            // side facing the almighty panel. Equal x counts as not right, and the same row needs
            // exactly equal z.
            bool isRight = (p.transform.localPosition.x > panel.transform.localPosition.x);

            // 矢印エフェクトを再生
            if (p.transform.localPosition.z == panel.transform.localPosition.z)
            {
                // 水平ライン
                ShowArrowEffect(p, (isRight) ? ArrowEffectPosition.Left : ArrowEffectPosition.Right);
            }
            else if (p.transform.localPosition.z > panel.transform.localPosition.z)
            {
                // 上段
                ShowArrowEffect(p, (isRight) ? ArrowEffectPosition.LeftBottom : ArrowEffectPosition.RightBottom);
            }
            else
            {
                // 下段
                ShowArrowEffect(p, (isRight) ? ArrowEffectPosition.LeftTop : ArrowEffectPosition.RightTop);
            }
        }
    }

    /// <summary>
    /// アシストエフェクトを隠す
    /// </summary>
    public void HideAssistEffect()
    {
        // Every panel is reset before the pools are released. The effects stay parented to their
        // last panel until they are reused.
        List<QuestPanel> panels = panelController.Panels;

        // パネルリセット
        foreach (QuestPanel panel in panels)
        {
            panel.IsShowAlmightyAssistEffect = false;
            // Zeroing the bit mask lets ShowArrowEffect place arrows in every direction again.
            panel.AlmightyAssistArrowEffectViewStatus = 0;
        }

        // エフェクトオブジェクト初期化
        foreach (EffectObject effect in assistPanelEffects)
        {
            // Setting IsUsed to false deactivates each effect that was shown and returns it to the
            // pool.
            effect.IsUsed = false;
        }

        foreach (AssistEffectObject effect in assistArrowEffects)
        {
            effect.IsUsed = false;
        }
    }

    /// <summary>
    /// パネルエフェクト表示
    /// </summary>
    /// <param name="panel">パネル</param>
    private void ShowPanelEffect(QuestPanel panel)
    {
        EffectObject target = null;

        // The first idle entry in list order is taken, and the pool grows only when every entry is
        // in use.
        foreach (EffectObject eff in assistPanelEffects)
        {
            if (eff.IsUsed == false)
            {
                target = eff;
                break;
            }
        }

        if (target == null)
        {
            // CreateAddPanelEffect makes three new instances and returns the first one; the other
            // two stay idle for later calls.
            target = CreateAddPanelEffect(panel.gameObject);
        }

        // パネルの子とする
        Unity.AddChild(panel.gameObject, target.Object);

        // 回転を必要としないのでそのまま表示
        target.IsUsed = true;
    }

    /// <summary>
    /// エフェクト表示
    /// </summary>
    /// <param name="panel">パネル</param>
    /// <param name="position">矢印位置</param>
    private void ShowArrowEffect(QuestPanel panel, ArrowEffectPosition position)
    {
        // A direction already drawn on this panel is skipped, so almighty panels on the same side
        // do not stack arrows. For example, a status of 2 (Right) blocks another Right arrow but
        // not Left (16).
        if ((panel.AlmightyAssistArrowEffectViewStatus & (int)position) > 0)
        {
            return;
        }

        // The bit is recorded before an effect is found, so it is set even when the pool has to
        // grow.
        panel.AlmightyAssistArrowEffectViewStatus |= (int)position;

        AssistEffectObject target = null;

        foreach (AssistEffectObject ass in assistArrowEffects)
        {
            if (ass.IsUsed == false)
            {
                target = ass;
                break;
            }
        }

        if (target == null)
        {
            // When the pool runs out, three more arrows are made and the first one is used.
            target = CreateAddArrowEffect(panel.gameObject);
        }

        // パネルの子とする
        Unity.AddChild(panel.gameObject, target.Object);

        // 回転
        switch (position)
        {
            // Right-side positions use negative angles and left-side positions the mirrored
            // positive angle: ±150 for top, ±90 for horizontal and ±30 for bottom, in degrees
            // about Y.
            case ArrowEffectPosition.RightTop:
                target.Controller.Rotate(-ObliqueTopRotate);
                break;
            case ArrowEffectPosition.Right:
                target.Controller.Rotate(-HorisontalRotate);
                break;
            case ArrowEffectPosition.RightBottom:
                target.Controller.Rotate(-ObliqueBottomRotate);
                break;
            case ArrowEffectPosition.LeftBottom:
                target.Controller.Rotate(ObliqueBottomRotate);
                break;
            case ArrowEffectPosition.Left:
                target.Controller.Rotate(HorisontalRotate);
                break;
            case ArrowEffectPosition.LeftTop:
                target.Controller.Rotate(ObliqueTopRotate);
                break;
        }

        // The arrow is activated last, after reparenting and rotation, so it appears already in
        // place.
        target.IsUsed = true;
    }

    /// <summary>
    /// パネルエフェクトの追加生成
    /// </summary>
    /// <param name="parent">親</param>
    /// <returns>
    /// 一つ目のオブジェクト
    /// </returns>
    private EffectObject CreateAddPanelEffect(GameObject parent)
    {
        // first is set on the first pass only, so the method returns the earliest of the new
        // instances.
        EffectObject first = null;
        UnityEngine.Object prefab = Resources.Load(PanelEffectPath);

        for (int i = 0; i < AddCreateCount; ++i)
        {
            GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
            // New instances start under the requesting panel, and ShowPanelEffect reparents the
            // returned one to the same panel.
            Unity.AddChild(parent, obj);
            assistPanelEffects.Add(new EffectObject(obj));

            if (first == null)
            {
                first = assistPanelEffects[assistPanelEffects.Count - 1];
            }
        }

        // The remaining new instances stay idle in the pool for later requests.
        return first;
    }

    /// <summary>
    /// 矢印エフェクトの追加生成
    /// </summary>
    /// <param name="parent">親</param>
    /// <returns>
    /// 一つ目のオブジェクト
    /// </returns>
    private AssistEffectObject CreateAddArrowEffect(GameObject parent)
    {
        // This mirrors CreateAddPanelEffect for the arrow pool and returns the first of three new
        // arrows.
        AssistEffectObject first = null;
        UnityEngine.Object prefab = Resources.Load(ArrowEffectPath);

        for (int i = 0; i < AddCreateCount; ++i)
        {
            GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
            Unity.AddChild(parent, obj);
            assistArrowEffects.Add(new AssistEffectObject(obj));

            if (first == null)
            {
                first = assistArrowEffects[assistArrowEffects.Count - 1];
            }
        }

        // Only this returned arrow is rotated and activated by the caller; the others wait idle.
        return first;
    }
}
