/*
 * Drives a tutorial overlay made of a covering widget, a hole sprite, four mask sprites, an
 * optional arrow aimed at the hole and a description balloon. Hole rectangles are ratios of the
 * widget size, where (0.5, 0.5) is the widget centre, and pixel rectangles are offsets from that
 * centre. The automatic InitDescriptionUI and SetupArrow read the hole's current position and
 * size, so InitHole should run before them. Start applies the serialized depth, and Update moves
 * the arrow image from side to side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalvezo.Utils;
using Jalvezo.Common;


public class TutorialMaskController : MonoBehaviour
{
    /// <summary>
    /// Base depth applied in Start through SetDepth.
    /// </summary>
    [SerializeField] int depth;

    [Space(30.0f)]
    [SerializeField] UIWidget widget;
    [SerializeField] UISprite hole;
    [Space(30.0f)]
    [SerializeField] UIWidget arrowParent;
    [SerializeField] UIWidget arrow;
    [SerializeField] UITexture arrowImage;
    [SerializeField] UIWidget descriptionParent;
    [SerializeField] UISprite image;
    [SerializeField] UISprite balloon;
    [SerializeField] UILabel label;
    [SerializeField] Balloon balloonCntl;
    /// <summary>
    /// These masks always get the same depth and atlas as the hole.
    /// </summary>
    [SerializeField] UISprite[] masks = new UISprite[4];
    ButtonAction entireMaskButton;
    Action onClickEntireMask;

    public static readonly string PrefabPath = "Default/Prefabs/UI/Tutorial/TutorialMask";
    /// <summary>
    /// Vertical balloon positions as fractions of half the active height, from +0.8 near the top to
    /// -0.8 near the bottom.
    /// </summary>
    readonly Dictionary<TutorialUIPosition, float> UIPositionOffset = new Dictionary<TutorialUIPosition, float>()
    {
        { TutorialUIPosition.Top, .8f },
        { TutorialUIPosition.HalfTop, .4f },
        { TutorialUIPosition.Center, 0f },
        { TutorialUIPosition.HalfBottom, -.4f },
        { TutorialUIPosition.Bottom, -.8f },
    };
    /// <summary>
    /// Values are degrees, used as the z rotation of the arrow.
    /// </summary>
    enum ArrowAngle { Up = 90, Dowm = 270 }
    const float ArrowAnimSpeed = 5f;
    const float ArrowAnimMagnitude = 10f;
    public UIWidget Mask { get { return widget; } }
    public UIWidget Hole { get { return hole; } }

    #region Init

    /// <summary>
    /// When dontDestroy is true, the loaded object is kept across scene loads; the method then
    /// returns its controller component.
    /// </summary>
    public static TutorialMaskController Create(bool dontDestroy = false)
    {
        var prefab = Jalvezo.Utils.Unity.LoadPrefab(PrefabPath);
        if(dontDestroy)
        {
            UnityEngine.Object.DontDestroyOnLoad(prefab);
        }
        return prefab.GetComponent<TutorialMaskController>();
    }
    /// <summary>
    /// マスクの穴を生成する
    /// </summary>
    /// <param name="start">穴の始点</param>
    /// <param name="end">穴の終点</param>
    /// <param name="isRatio">座標の情報が比率ならtrue、ピクセル数ならfalse</param>
    public void InitHole(Vector2 start, Vector2 end, bool isRatio)
    {
        // Corners become a centre and a size: start (0.2,0.3) and end (0.6,0.5) give centre
        // (0.4,0.4) and size (0.4,0.2).
        var size = end - start;
        var center = (start + end) / 2;
        InitHole(new Rect(center.x, center.y, size.x, size.y), isRatio);
    }
    /// <summary>
    /// マスクの穴を生成する
    /// </summary>
    /// <param name="rect">穴を開ける範囲</param>
    /// <param name="isRatio">座標の情報が比率ならtrue、ピクセル数ならfalse</param>
    public void InitHole(Rect rect, bool isRatio = false)
    {
        // Pixel rectangles are offsets from the widget centre, so they are converted to the ratio
        // form first.
        rect = isRatio ? rect : PixelToRatio(rect);

        // A centre pivot makes localPosition the middle of the hole, which matches the rect's
        // centre coordinates.
        if (hole.pivot != UIWidget.Pivot.Center)
            hole.pivot = UIWidget.Pivot.Center;
        var size = widget.localSize;
        // With a 720x1280 widget, centre (0.4,0.4) gives position (-72,-128), and size (0.4,0.2)
        // gives 288x256 after the int casts truncate.
        var pos = new Vector3(rect.x - .5f, rect.y - .5f, 0);
        pos.x *= size.x;
        pos.y *= size.y;
        hole.transform.localPosition = pos;

        hole.width = (int)(size.x * rect.width);
        hole.height = (int)(size.y * rect.height);
    }
    /// <summary>
    /// 説明文を表示
    /// </summary>
    /// <param name="description">説明テキスト</param>
    /// <param name="drawArrow">吹き出し矢印を表示させるならtrue</param>
    public void InitDescriptionUI(string description, bool drawArrow)
    {
        // The arrow is placed from the hole's current geometry before the balloon position is
        // chosen.
        SetupArrow(drawArrow);
        var holeRatio = PixelToRatio(new Rect(hole.transform.localPosition.x, hole.transform.localPosition.y, hole.width, hole.height));
        // Maps the hole's y ratio from 0..1 to -1..1, the same scale as UIPositionOffset.
        var holeCenter = holeRatio.y * 2 - 1;
        // The hole height ratio plus twice the arrow image width over the widget height, both in
        // the -1..1 scale.
        var arrowSize = Mathf.Abs(holeRatio.height + (arrowImage != null ? (float)arrowImage.width / widget.height * 2 : 0));
        var balloonSize = Mathf.Abs((float)descriptionParent.height / widget.height);
        float targetHeight;
        TutorialUIPosition? suitablePos = null;
        // If the hole is in the upper half, a position below holeCenter minus both sizes is a
        // candidate. Otherwise the position must lie above holeCenter plus both sizes. The
        // candidate closest to its target wins, and the first candidate is always taken. Example:
        // holeCenter 0.6, arrowSize 0.1 and balloonSize 0.2 give a target of 0.3, and Center wins
        // at distance 0.3.
        foreach (var pos in (TutorialUIPosition[])Enum.GetValues(typeof(TutorialUIPosition)))
        {
            //吹き出しが下にあった時
            if (holeCenter > 0 && UIPositionOffset[pos] < (targetHeight = holeCenter - arrowSize - balloonSize))
            {
                var posDistance = Mathf.Abs(UIPositionOffset[pos] - targetHeight);
                var suitableDistance = suitablePos != null ? Mathf.Abs(UIPositionOffset[(TutorialUIPosition)suitablePos] - targetHeight) : posDistance + 1f;
                if (suitableDistance > posDistance)
                    suitablePos = pos;
            }
            //吹き出しが上にあった時
            else if (UIPositionOffset[pos] > (targetHeight = holeCenter + arrowSize + balloonSize))
            {

                var posDistance = Mathf.Abs(UIPositionOffset[pos] - targetHeight);
                var suitableDistance = suitablePos != null ? (float)Mathf.Abs(UIPositionOffset[(TutorialUIPosition)suitablePos] - targetHeight) : posDistance + 1f;
                if (suitableDistance > posDistance)
                    suitablePos = pos;
            }
        }
        // When nothing fits, the balloon goes to the end of the screen opposite the hole.
        if (suitablePos == null)
        {
            suitablePos = holeCenter > 0 ? TutorialUIPosition.Bottom : TutorialUIPosition.Top;
        }
        // A hole centre outside the widget on either axis overrides any choice with Center.
        if (Mathf.Abs(holeCenter) > 1 || Mathf.Abs(holeRatio.x - .5f) > .5f)
        {
            suitablePos = TutorialUIPosition.Center;
        }

        SetupDescriptionUI(description, (TutorialUIPosition)suitablePos, 0);
        balloonCntl.Open();
    }
    /// <summary>
    /// 説明文を表示
    /// </summary>
    /// <param name="description">説明テキスト</param>
    /// <param name="position">表示位置</param>
    /// <param name="offsetRaito">位置のオフセット83dp=90pixcel=0.0625=6.25%</param>
    /// <param name="drawArrow"></param>
    public void InitDescriptionUI(string description, TutorialUIPosition position, float offsetRaito, bool drawArrow)
    {
        // The offset is a ratio of the root's active height and is added to the chosen position.
        SetupArrow(drawArrow);
        SetupDescriptionUI(description, position, offsetRaito);
        balloonCntl.Open();
    }
    #endregion

    /// <summary>
    /// マスクの穴を隠す
    /// </summary>
    public void HideHole()
    {
        // Anchors are cleared so the hole stays put; the zero-size hole then sits one widget width
        // left of centre and half a height down.
        Hole.ResetAnchors();
        InitHole(new Rect(-0.5f, 0, 0, 0), isRatio: true);
    }
    /// <summary>
    /// 説明と矢印を隠す
    /// </summary>
    public void HideDescriptionUI(bool isDrawArrow = false)
    {
        // The balloon is hidden, and the arrow stays visible only if isDrawArrow is true.
        SetupArrow(isDrawArrow);
        if (descriptionParent != null)
            descriptionParent.gameObject.SetActive(false);
    }
    /// <summary>
    /// マスクの深さをセットする
    /// </summary>
    /// <param name="depth">深さ</param>
    public void SetDepth(int depth)
    {
        // Masks and hole sit at depth, then balloon +1, label +2, image +3 and arrow image +4
        // above them, with the widget at +5; depth 10 puts the widget at 15.
        this.depth = depth;
        widget.depth = depth + 5;
        foreach (var m in masks)
            m.depth = depth;
        hole.depth = depth;

        if (balloon != null)
            balloon.depth = depth + 1;
        if (label != null)
            label.depth = depth + 2;
        if (image != null)
            image.depth = depth + 3;
        if (arrowImage != null)
            arrowImage.depth = depth + 4;
    }
    /// <summary>
    /// 穴のサイズをピクセルからスクリーン比へ変換
    /// </summary>
    public Rect PixelToRatio(Rect holeRect)
    {
        // Inverse of InitHole's placement: on a 720-wide widget, x = -72 gives -0.1 + 0.5 = 0.4.
        return new Rect(holeRect.x / widget.width + 0.5f, holeRect.y / widget.height + 0.5f, holeRect.width / widget.width, holeRect.height / widget.height);
    }
    /// <summary>
    /// アトラスをセットする
    /// </summary>
    /// <param name="atlasName">アトラス名</param>
    public void SetAtlas(string atlasName)
    {
        // A null or empty name leaves the atlas unchanged.
        if (string.IsNullOrEmpty(atlasName))
        {
            return;
        }

        // The shared manager is checked first; otherwise the atlas is instantiated from Resources
        // under Default/Atlas and registered for later calls.
        var manager = ThumbnailAtlasManager.Instance;
        UIAtlas atlas = manager.Get(atlasName);
        if (atlas == null)
        {
            var obj = Instantiate(Resources.Load<GameObject>("Default/Atlas/" + atlasName));
            atlas = obj.GetComponent<UIAtlas>();
            manager.Set(atlasName, atlas);
        }
        // If no UIAtlas was found, the hole and masks keep their current atlas.
        if (atlas != null)
        {
            hole.atlas = atlas;
            foreach (var m in masks)
            {
                m.atlas = atlas;
            }
        }
    }

    /// <summary>
    /// マスク全体に対するイベントをセットする
    /// </summary>
    public void SetEvent(Action onClickEntireMask)
    {
        // Replaces any earlier handler; null clears it.
        this.onClickEntireMask = onClickEntireMask;
    }
    public void OnClickEntireMask()
    {
        // Does nothing while no handler is set.
        if (onClickEntireMask != null)
        {
            onClickEntireMask();
        }
    }
    public void SetEnabledEntireMaskCollider(bool enabled)
    {
        // The ButtonAction is fetched from the widget once and then cached.
        entireMaskButton = entireMaskButton ?? widget.GetComponent<ButtonAction>();
        entireMaskButton.IsColorChangeEable = false;
        entireMaskButton.Enabled = enabled;
    }
    /// <summary>
    /// 矢印を有効にする
    /// </summary>
    void SetupArrow(bool active)
    {
        // arrowParent is shown or hidden before the null check, so it still toggles when arrow is
        // missing.
        if (arrowParent != null)
            arrowParent.gameObject.SetActive(active);
        if (arrow == null || arrowParent == null)
            return;

        var holeRatio = PixelToRatio(new Rect(hole.transform.localPosition.x, hole.transform.localPosition.y, hole.width, hole.height));
        // When the hole is in the upper half, the arrow sits half the hole height below its centre
        // with the Dowm angle; otherwise it sits above with Up.
        var vol = holeRatio.y > 0.5f ? -1 : 1;
        var offset = hole.height / 2f;
        var targetPos = Vector3.up * offset * vol;
        arrow.transform.localPosition = targetPos;
        var angle = vol >= 0 ? ArrowAngle.Up : ArrowAngle.Dowm;
        arrow.transform.localEulerAngles = Vector3.back * (int)angle;
        // Anchoring to the hole makes the arrow follow later hole moves.
        arrowParent.SetAnchor(hole.gameObject);
    }
    /// <summary>
    /// 説明パネルを作る
    /// </summary>
    void SetupDescriptionUI(string description, TutorialUIPosition position, float offset)
    {
        // The label text is set even when there is no description parent to show.
        if(label != null)
        {
            label.text = description;
        }
        if(descriptionParent == null)
        {
            return;
        }

        descriptionParent.gameObject.SetActive(true);
        // For example, Top with activeHeight 1280 gives y = 512. The offset is a ratio of activeHeight.
        var targetPos = Vector3.up * UIPositionOffset[position] * (widget.root.activeHeight / 2f);
        targetPos.y += offset * widget.root.activeHeight;
        descriptionParent.transform.localPosition = targetPos;
    }

    void Awake()
    {
    }
    void Start()
    {
        // Update reads arrowImage every frame, so the component is disabled when it is missing.
        SetDepth(depth);
        if (arrowImage == null)
        {
            enabled = false;
        }
    }

    void Update()
    {
        // Only x changes, in a sine of ±10 units with a period of about 1.26 seconds (2π/5); real
        // time keeps it moving when the time scale is zero.
        var pos = arrowImage.transform.localPosition;
        pos.x = Mathf.Sin(Time.realtimeSinceStartup * ArrowAnimSpeed) * ArrowAnimMagnitude;
        arrowImage.transform.localPosition = pos;
    }
}
