/*
 * Keeps an NGUI widget anchored to the shared header frame, the footer frame or the top-left of
 * the UI root, as chosen by anchorType. It runs in edit mode too, and UpdateAnchor is called from
 * Start and every Update. It rebuilds the four anchors only when the target is first found, the
 * type changes or hInterval changes; otherwise it returns at once.
 */
using UnityEngine;

namespace Jalvezo.Common { 
    [RequireComponent(typeof(UIWidget))]
    [ExecuteInEditMode]
    public class HudAnchor : MonoBehaviour
    {
        [SerializeField]
        AnchorType anchorType;
        /// <summary>
        /// Last applied type and interval, compared each frame with the serialized values to detect
        /// a change.
        /// </summary>
        AnchorType oldAnchorType;
        [SerializeField]
        int hInterval;
        int oldHInterval;
        UIWidget thisWidget;

        GameObject targetObject;
        UIRect targetWidget = null;
        enum AnchorType
        {
            Header,
            Footer,
            ScreenTopLeft
        }
        /// <summary>
        /// Fixed offsets for ScreenTopLeft, which ignores hInterval.
        /// </summary>
        static readonly int TopLeftMarginTop = 10;
        static readonly int TopLeftMarginLeft = 5;


        GameObject GetTargetObject(AnchorType type)
        {
            switch (anchorType)
            {
                case AnchorType.Header:
                    return HeaderController.HeaderFrameObject;
                case AnchorType.Footer:
                    return FooterController.FooterFrameObject;
                case AnchorType.ScreenTopLeft:
                    return gameObject.GetComponentInParent<UIRoot>().gameObject;
                default:
                    Debug.LogError("SetupAnchor unknown AnchorType: " + anchorType.ToString());
                    break;
            }
            return null;
        }

        void UpdateAnchor()
        {
            if (targetObject == null)
            {
                // If the target is not available yet, this frame does nothing and the lookup is
                // retried next Update. Once the target is found, control falls through to a full
                // rebuild.
                targetObject = GetTargetObject(anchorType);
                if (targetObject == null) { return; };
            }
            else if (oldAnchorType != anchorType)
            {
                // A changed type needs a new target; if none is found the error is logged and the
                // old anchors stay.
                GameObject target = GetTargetObject(anchorType);
                if (target == null)
                {
                    Debug.LogError("not found target object: " + anchorType.ToString());
                    return;
                }
                targetObject = target;
            }
            else if (oldHInterval == hInterval)
            {
                // do nothing
                return;
            }

            targetWidget = targetObject.GetComponent<UIRect>();
            if (targetWidget == null)
            {
                Debug.LogError("not found target UIWidget component: " + targetObject.name);
                return;
            }

            int interval = hInterval;
            switch (anchorType)
            {
                case AnchorType.Header:
                    // Both edges hang from the target's bottom edge (relative 0), so the widget
                    // sits below the header with its own height. Example: with height 40 and
                    // hInterval 10, top is -10 and bottom is -50.
                    thisWidget.topAnchor.target = targetObject.transform;
                    thisWidget.topAnchor.relative = 0.0f;
                    thisWidget.topAnchor.absolute = -interval;
                    thisWidget.leftAnchor.target = null;
                    thisWidget.rightAnchor.target = null;
                    thisWidget.bottomAnchor.target = targetObject.transform;
                    thisWidget.bottomAnchor.relative = 0.0f;
                    thisWidget.bottomAnchor.absolute = -(thisWidget.height + interval);
                    break;
                case AnchorType.Footer:
                    // Both edges refer to the target's top edge (relative 1), which places the
                    // widget above the footer. Example: with height 40 and hInterval 10, bottom is
                    // 10 and top is 50.
                    thisWidget.topAnchor.target = targetObject.transform;
                    thisWidget.topAnchor.relative = 1.0f;
                    thisWidget.topAnchor.absolute = thisWidget.height + interval;
                    thisWidget.leftAnchor.target = null;
                    thisWidget.rightAnchor.target = null;
                    thisWidget.bottomAnchor.target = targetObject.transform;
                    thisWidget.bottomAnchor.relative = 1.0f;
                    thisWidget.bottomAnchor.absolute = interval;
                    break;
                case AnchorType.ScreenTopLeft:
                    // Pinned to the root's top-left corner, 10 down and 5 in, keeping the widget's
                    // current width and height.
                    thisWidget.topAnchor.target = targetObject.transform;
                    thisWidget.topAnchor.relative = 1.0f;
                    thisWidget.topAnchor.absolute = -TopLeftMarginTop;
                    thisWidget.leftAnchor.target = targetObject.transform;
                    thisWidget.leftAnchor.relative = 0.0f;
                    thisWidget.leftAnchor.absolute = TopLeftMarginLeft;
                    thisWidget.rightAnchor.target = targetObject.transform;
                    thisWidget.rightAnchor.relative = 0.0f;
                    thisWidget.rightAnchor.absolute = thisWidget.width + TopLeftMarginLeft;
                    thisWidget.bottomAnchor.target = targetObject.transform;
                    thisWidget.bottomAnchor.relative = 1.0f;
                    thisWidget.bottomAnchor.absolute = -(thisWidget.height + TopLeftMarginTop);
                    break;
                default:
                    Debug.LogError("unknown AnchorType: " + anchorType.ToString());
                    break;
            }
            // Recording both values here is what makes the following Update calls return early.
            oldHInterval = hInterval;
            oldAnchorType = anchorType;
            thisWidget.ResetAndUpdateAnchors();
        }

        void Awake()
        {
            thisWidget = this.gameObject.GetComponent<UIWidget>();
        }

        void Start()
        {
            UpdateAnchor();
        }

        void Update()
        {
            UpdateAnchor();
        }
    }
}
