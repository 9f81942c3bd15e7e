// Stand-in for NGUI (UIProgressBar, UISlider, UIScrollBar): a value from 0 to 1 (stepped by
// numberOfSteps) shown as the foreground widget's width; a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public int numberOfSteps = 0;

    [SerializeField] protected float mValue = 1f;
    int mFullWidth = -1;

    // A blank bar (one a scene file would hold) has its blank foreground, as the scene would.
    protected virtual void Awake()
    {
        if (foregroundWidget != null || !EngineHost.IsPlaceholder(gameObject)) return;
        foregroundWidget = new GameObject("foreground").AddComponent<UIWidget>();
        foregroundWidget.transform.SetParent(transform, false);
    }

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            if (before != this.value)
            {
                ForceUpdate();
                if (current == null)
                {
                    current = this;
                    EventDelegate.Execute(onChange);
                    current = null;
                }
            }
        }
    }

    /// <summary>Shows the value: the foreground is as wide as the value's share of its full width.</summary>
    public virtual void ForceUpdate()
    {
        if (foregroundWidget == null) return;
        if (mFullWidth < 0) mFullWidth = foregroundWidget.width;
        foregroundWidget.width = Mathf.Max(foregroundWidget.minWidth, Mathf.RoundToInt(mFullWidth * value));
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
    public float barSize = 1f;
}

/// <summary>Stand-in for NGUI's base of input widgets.</summary>
public class UIWidgetContainer : MonoBehaviour
{
}
