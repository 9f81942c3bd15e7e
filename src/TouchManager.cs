/*
 * Turns EasyTouch swipes into a callback only when the swipe both starts and ends over a box
 * collider's bounds. At swipe start, a ray from the mouse position through the camera is tested
 * against the bounds. At swipe end, UICamera's selected object must lie in layerMask and the ray
 * must hit again before the registered action receives the swipe direction.
 */
using UnityEngine;
using System;

public class TouchManager : MonoBehaviour
{
    [SerializeField]
    BoxCollider collider;

    [SerializeField]
    Camera camera;

    [SerializeField]
    bool enableSwipe;

    [SerializeField]
    LayerMask layerMask;

    float effectiveSwipeDistance = 50f;
    bool isHit = false;
    bool isSwiping = false;
    float angle;
    Vector2 delta;

    Action<EasyTouch.SwipeDirection> swipeAction;
    Ray ray;

    /// <summary>
    /// Only one action is kept; registering again replaces it.
    /// </summary>
    public void RegisterSwipeAction(Action<EasyTouch.SwipeDirection> swipeAction)
    {
        this.swipeAction = swipeAction;
    }
    
    void HandleOn_SwipeStart(Gesture gesture)
    {
        ray = camera.ScreenPointToRay(Input.mousePosition);
        isSwiping = false;
        // Bounds is the collider's world-space axis-aligned box, not its exact shape.
        if (collider.bounds.IntersectRay(ray))
        {
            isSwiping = true;
        }
    }

    void HandleOn_Swipe(Gesture gesture)
    {
    }

    void HandleOn_SwipeEnd(Gesture gesture)
    {
        if (IsInLayerMask(UICamera.selectedObject) == false)
        {
            return;
        }

        ray = camera.ScreenPointToRay(Input.mousePosition);
        if (isSwiping == true)
        {
            if (collider.bounds.IntersectRay(ray) && swipeAction != null)
            {
                swipeAction(gesture.swipe);
            }
        }
    }
    
    bool IsInLayerMask(GameObject go)
    {
        if (go == null)
        {
            return false;
        }
        // Example: an object on layer 5 gives 1 << 5 = 32, which passes only if that bit is set in
        // the mask.
        var layer = 1 << go.layer;
        return (layerMask.value & layer) > 0;
    }

    /*============== IFEDE MonoBehaviour ==============*/

    #region IFEDE MonoBehaviour 

    void OnEnable()
    {
        if (enableSwipe == true)
        {
            EasyTouch.On_SwipeStart += HandleOn_SwipeStart;
            EasyTouch.On_Swipe += HandleOn_Swipe;
            EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
        }
    }

    /// <summary>
    /// Unsubscribes unconditionally; removing a handler that was never added has no effect, which
    /// covers the case where enableSwipe was off.
    /// </summary>
    void OnDisable()
    {
        EasyTouch.On_SwipeStart -= HandleOn_SwipeStart;
        EasyTouch.On_Swipe -= HandleOn_Swipe;
        EasyTouch.On_SwipeEnd -= HandleOn_SwipeEnd;
    }

    #endregion
}
