/*
 * Lays out a node's child views in one horizontal row centred under the node. Initialize records
 * the parent's widget width and starts an empty child list. Each AddChild reparents the child and
 * re-runs the layout, and Update repeats that check every frame. Width then follows the sum of the
 * children's widths.
 */
using Jalvezo.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JobNodeGuideController : MonoBehaviour
{
    public float Width { get; private set; }
    public List<JobNodeView> Childs { get; private set; }

    public void Initialize(JobNodeView parentView)
    {
        Width = NGUIMath.CalculateRelativeWidgetBounds(parentView.transform).size.x;
        Childs = new List<JobNodeView>();
    }

    public void AddChild(JobNodeView childView)
    {
        Jalvezo.Utils.Unity.AddChild(gameObject, childView.gameObject);
        Childs.Add(childView);
        UpdateGrid();
    }

    void Centering()
    {
        var prevWidth = 0f;
        var posX = -Width / 2;
        foreach (var child in Childs)
        {
            var currentWidth = NGUIMath.CalculateRelativeWidgetBounds(child.transform).size.x;
            // Each centre sits half the previous width plus half the current width past the last
            // one; with Width 300 and children 100 and 200, posX goes -150, -100, then 50.
            posX = posX + prevWidth / 2 + currentWidth / 2;
            child.transform.localPosition = new Vector3(posX, 0, 0);
            prevWidth = currentWidth;
        }
    }

    void UpdateGrid()
    {
        if (Childs.Count == 0)
        {
            return;
        }

        var sumWidth = Childs.Select(child => child.Width).Sum();
        // An unchanged sum skips repositioning, so the per-frame Update only moves children after
        // a width change.
        if (Width == sumWidth)
        {
            return;
        }

        Width = sumWidth;
        Centering();
    }

    void Update()
    {
        UpdateGrid();
    }
}
