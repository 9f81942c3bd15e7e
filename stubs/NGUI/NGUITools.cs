// Stand-in for NGUI (NGUITools, NGUIMath, RealTime): helpers for the object tree, widget bounds and
// unscaled time.
using UnityEngine;

public static class NGUITools
{
    /// <summary>The first component of type T on the object or one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? FindInParents<T>(go.transform) : null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static bool GetActive(this GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    /// <summary>A new empty child object of the parent, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject("GameObject");
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>A copy of the prefab as a child of the parent, at the parent's origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)Object.Instantiate(prefab);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}

public static class NGUIMath
{
    /// <summary>The pivot as a fraction of the size, (0,0) bottom left to (1,1) top right.</summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    /// <summary>The bounds of all widgets under the transform, in its own space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(trans, trans);
    }

    /// <summary>The bounds of the content's active widgets, from their sizes and pivots, in relativeTo's space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in widgets)
        {
            if (!w.enabled || !w.gameObject.activeInHierarchy) continue;
            foreach (Vector3 c in w.worldCorners)
            {
                Vector3 p = relativeTo.InverseTransformPoint(c);
                if (!any) { min = p; max = p; any = true; }
                else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
            }
        }
        if (!any) return new Bounds(Vector3.zero, Vector3.zero);
        var b = new Bounds(min, Vector3.zero);
        b.Encapsulate(max);
        return b;
    }
}

public class RealTime : MonoBehaviour
{
    /// <summary>Seconds since start, not scaled by Time.timeScale.</summary>
    public static float time { get { return Time.realtimeSinceStartup; } }

    public static float deltaTime { get { return Time.deltaTime; } }
}
