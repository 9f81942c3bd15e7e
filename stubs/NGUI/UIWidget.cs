// Stand-in for NGUI (UIWidget): a rectangle with colour, alpha, size, depth and pivot. Values are held;
// anchors place it against a target widget's edges.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    public virtual Color color
    {
        get { return mColor; }
        // Only stores the colour in this stub; NGUI's setter also invalidates the widget so it is
        // redrawn.
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; color = c; }
    }

    public virtual Pivot pivot
    {
        get { return mPivot; }
        // Only stores the pivot in this stub, so the rectangle shifts around its unmoved
        // transform; NGUI's pivot setter moves the transform to keep the widget where it was (its
        // rawPivot does not).
        set { mPivot = value; }
    }

    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, minWidth); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, minHeight); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    /// <summary>The pivot as a fraction of the size: (0,1) top left ... (1,0) bottom right.</summary>
    public Vector2 pivotOffset
    {
        get { return NGUIMath.GetPivotOffset(mPivot); }
    }

    /// <summary>Corners in local space: bottom left, top left, top right, bottom right.</summary>
    public Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
            float x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    /// <summary>Corners in world space, same order as localCorners.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; ++i) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    /// <summary>Sets each anchored side from the target widget's edge (relative point plus offset).</summary>
    protected override void UpdateAnchors()
    {
        float l = 0f, r = 0f, b = 0f, t = 0f;
        Vector3[] own = localCorners;
        Vector3 pos = transform.localPosition;
        l = pos.x + own[0].x; r = pos.x + own[2].x; b = pos.y + own[0].y; t = pos.y + own[1].y;
        bool any = false;
        float v;
        if (SideOf(leftAnchor, true, out v)) { l = v; any = true; }
        if (SideOf(rightAnchor, true, out v)) { r = v; any = true; }
        if (SideOf(bottomAnchor, false, out v)) { b = v; any = true; }
        if (SideOf(topAnchor, false, out v)) { t = v; any = true; }
        if (!any) return;
        mWidth = Mathf.Max(Mathf.RoundToInt(r - l), minWidth);
        mHeight = Mathf.Max(Mathf.RoundToInt(t - b), minHeight);
        Vector2 po = pivotOffset;
        transform.localPosition = new Vector3(l + po.x * mWidth, b + po.y * mHeight, pos.z);
    }

    /// <summary>The anchored side's coordinate in the parent's space, from the target widget's rectangle.</summary>
    bool SideOf(AnchorPoint a, bool horizontal, out float value)
    {
        value = 0f;
        if (a.target == null) return false;
        var w = a.target.GetComponent<UIWidget>();
        Vector3 tp = a.target.localPosition;
        if (a.target.parent != transform.parent && transform.parent != null)
            tp = transform.parent.InverseTransformPoint(a.target.position);
        float lo, hi;
        if (w != null)
        {
            Vector3[] c = w.localCorners;
            lo = horizontal ? tp.x + c[0].x : tp.y + c[0].y;
            hi = horizontal ? tp.x + c[2].x : tp.y + c[1].y;
        }
        else
        {
            var r = a.target.GetComponent<UIRoot>();
            float half = r != null ? (horizontal ? r.activeHeight * Screen.width / (2f * Mathf.Max(1, Screen.height)) : r.activeHeight / 2f) : 0f;
            lo = (horizontal ? tp.x : tp.y) - half;
            hi = (horizontal ? tp.x : tp.y) + half;
        }
        value = Mathf.Lerp(lo, hi, a.relative) + a.absolute;
        return true;
    }
}
