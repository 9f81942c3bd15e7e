// Stand-in for NGUI (UIGrid, UITable, UIWrapContent): containers that place their children. The grid
// puts the active children in rows or columns of cellWidth x cellHeight, maxPerLine per line; the table
// puts them in columns sized by their widgets' bounds; the wrap content lines them up by itemSize.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow = false;
    public OnReposition onReposition;

    /// <summary>The children that take a cell, in sibling order (only the active ones when hideInactive).</summary>
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || (t.gameObject != null && t.gameObject.activeSelf)) list.Add(t);
        }
        return list;
    }

    public Transform GetChild(int index)
    {
        var list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    /// <summary>Moves the transform under the grid and places it.</summary>
    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
    }

    /// <summary>Places each child in its cell: x by column, y downwards by row.</summary>
    public virtual void Reposition()
    {
        repositionNow = false;
        var list = GetChildList();
        for (int i = 0; i < list.Count; ++i)
        {
            int a = maxPerLine > 0 ? i % maxPerLine : i;
            int b = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 p = list[i].localPosition;
            if (arrangement == Arrangement.Horizontal) { p.x = cellWidth * a; p.y = -cellHeight * b; }
            else { p.x = cellWidth * b; p.y = -cellHeight * a; }
            list[i].localPosition = p;
        }
        if (onReposition != null) onReposition();
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow) Reposition();
    }
}

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }
    public delegate void OnReposition();

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public bool repositionNow = false;
    public OnReposition onReposition;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    /// <summary>Places the children left to right, <c>columns</c> per row (0: one row); each column as wide
    /// and each row as tall as its largest child's widget bounds, plus padding.</summary>
    public virtual void Reposition()
    {
        repositionNow = false;
        var list = GetChildList();
        int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
        int rows = (list.Count + cols - 1) / Mathf.Max(1, cols);
        var bounds = new Bounds[list.Count];
        var colW = new float[cols];
        var rowH = new float[Mathf.Max(1, rows)];
        for (int i = 0; i < list.Count; ++i)
        {
            bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
            colW[i % cols] = Mathf.Max(colW[i % cols], bounds[i].size.x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], bounds[i].size.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float x = 0f;
            for (int c = 0; c < cols; ++c)
            {
                int i = r * cols + c;
                if (i >= list.Count) break;
                Bounds b = bounds[i];
                Vector3 p = list[i].localPosition;
                p.x = x + padding.x - b.min.x;
                p.y = direction == Direction.Down ? -(y + padding.y) - b.max.y : y + padding.y - b.min.y;
                list[i].localPosition = p;
                x += colW[c] + padding.x * 2f;
            }
            y += rowH[r] + padding.y * 2f;
        }
        if (onReposition != null) onReposition();
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void LateUpdate()
    {
        if (repositionNow) Reposition();
    }
}

public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;
    public bool cullContent = true;
    public bool horizontal = true;

    /// <summary>Orders the children by their position along the scroll axis and lines them up itemSize apart.</summary>
    public void SortBasedOnScrollMovement()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i) list.Add(transform.GetChild(i));
        if (horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
        }
    }
}
