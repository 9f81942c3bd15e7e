// Stand-in for NGUI (UIPanel, UIRoot): the panel holds its depth, alpha and clip region; the root holds
// the virtual screen height that NGUI scales the screen to.
using UnityEngine;

public class UIPanel : UIRect
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth = 0;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    public Clipping clipping = Clipping.None;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    /// <summary>Clip rectangle: x, y centre; z, w size.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public float width { get { return GetViewSize().x; } }
    public float height { get { return GetViewSize().y; } }

    /// <summary>The visible size: the clip region if clipping, else the screen in NGUI pixels.</summary>
    public Vector2 GetViewSize()
    {
        if (clipping != Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        var r = NGUITools.FindInParents<UIRoot>(gameObject);
        float h = r != null ? r.activeHeight : Screen.height;
        return new Vector2(h * Screen.width / Mathf.Max(1f, Screen.height), h);
    }

    /// <summary>Redraws the panel's widgets; nothing is drawn here.</summary>
    public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

    public Scaling scalingStyle = Scaling.Constrained;
    public int manualHeight = 1280;
    public int manualWidth = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    /// <summary>The virtual screen height NGUI lays the UI out in.</summary>
    public int activeHeight
    {
        get { return scalingStyle == Scaling.Flexible ? Mathf.Clamp(Screen.height, minimumHeight, maximumHeight) : manualHeight; }
    }

    /// <summary>NGUI pixels per screen pixel.</summary>
    public float pixelSizeAdjustment
    {
        get { return activeHeight / (float)Mathf.Max(1, Screen.height); }
    }
}
