// Stand-in for NGUI (UIRect, UIWidget): the base of NGUI's drawn rectangles. Holds anchors, size,
// colour, depth and pivot; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side's anchor: the target transform, its relative point (0..1) and a pixel offset.</summary>
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    [System.NonSerialized] public UIPanel panel;
    Camera mAnchorCamera;

    public abstract float alpha { get; set; }

    /// <summary>The alpha multiplied by the parents' alphas.</summary>
    public virtual float finalAlpha
    {
        get
        {
            var p = transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent.gameObject) : null;
            return p != null ? alpha * p.finalAlpha : alpha;
        }
    }

    public bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || topAnchor.target != null || bottomAnchor.target != null; }
    }

    /// <summary>The camera that draws this rectangle: the UICamera's camera, else the main camera, else any camera.</summary>
    public Camera anchorCamera
    {
        get
        {
            if (mAnchorCamera == null)
            {
                var cam = UICamera.FindCameraForLayer(gameObject.layer);
                mAnchorCamera = cam != null ? cam.cachedCamera : Camera.main;
                if (mAnchorCamera == null && Camera.allCameras.Length > 0) mAnchorCamera = Camera.allCameras[0];
                // The UI camera that the scene file would hold beside the rectangle's root.
                if (mAnchorCamera == null)
                {
                    var go = new GameObject("Camera");
                    go.transform.SetParent(transform.root, false);
                    mAnchorCamera = go.AddComponent<Camera>();
                    go.AddComponent<UICamera>();
                }
            }
            return mAnchorCamera;
        }
    }

    /// <summary>The UIRoot above this rectangle.</summary>
    public UIRoot root
    {
        get { return NGUITools.FindInParents<UIRoot>(gameObject); }
    }

    /// <summary>Called after the transform was moved under another parent: finds the panel again.</summary>
    public virtual void ParentHasChanged()
    {
        panel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    /// <summary>Anchors all four sides to the target's edges with no offset.</summary>
    public void SetAnchor(GameObject go)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.target = t; leftAnchor.relative = 0f; leftAnchor.absolute = 0;
        rightAnchor.target = t; rightAnchor.relative = 1f; rightAnchor.absolute = 0;
        bottomAnchor.target = t; bottomAnchor.relative = 0f; bottomAnchor.absolute = 0;
        topAnchor.target = t; topAnchor.relative = 1f; topAnchor.absolute = 0;
        ResetAndUpdateAnchors();
    }

    /// <summary>Drops what was worked out from the anchor targets; the stand-in keeps nothing between
    /// updates, so the anchors take effect again only on the next ResetAndUpdateAnchors.</summary>
    public void ResetAnchors() { }

    /// <summary>Places the rectangle by its anchors now.</summary>
    public void ResetAndUpdateAnchors()
    {
        UpdateAnchors();
    }

    protected virtual void UpdateAnchors() { }

    protected virtual void Awake()
    {
        panel = NGUITools.FindInParents<UIPanel>(gameObject);
    }
}
