// Stand-in for NGUI (UIScrollView, UIDragScrollView): the scroll view holds its drag state and returns
// its content to the start; the drag script names the scroll view it drags.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public bool restrictWithinPanel = true;
    public UIScrollBar horizontalScrollBar;
    public UIScrollBar verticalScrollBar;

    Vector3 mStartPosition;
    bool mStarted;

    /// <summary>True while a finger drags the content.</summary>
    public bool isDragging { get; set; }

    void Awake()
    {
        mStartPosition = transform.localPosition;
        mStarted = true;
    }

    /// <summary>Moves the content back to its start (top left): position and panel clip offset.</summary>
    public void ResetPosition()
    {
        if (!mStarted) { mStartPosition = transform.localPosition; mStarted = true; }
        transform.localPosition = mStartPosition;
        var panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = Vector2.zero;
        if (horizontalScrollBar != null) horizontalScrollBar.value = 0f;
        if (verticalScrollBar != null) verticalScrollBar.value = 0f;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }
}
