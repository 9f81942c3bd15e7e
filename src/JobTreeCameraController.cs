/*
 * Pans and zooms a camera rig over the job tree in response to drag and pinch gestures, and moves
 * it to a point either instantly or by a tween. Initialize needs the tree view's size. It computes
 * the distance at which the tree's width fills the view, keeps at least MaxPinchOutDistance as the
 * far limit, raises the rig by half the tree height, and puts the camera at that distance.
 * Pinching then keeps the camera's depth between MaxPinchOutDistance and that far limit.
 */
using System;
using UnityEngine;
using Jalvezo.Common;

public class JobTreeCameraController : MonoBehaviour, IDragReceiver, IPinchOutReceiver, IPinchInReceiver
{
    const float PinchableRange = 100f;
    const float MaxPinchOutDistance = 880f;
    const float TweenTime = 1f;

    [SerializeField]
    Camera camera;
    [SerializeField]
    float cameraSpdZ = 0;

    JobTreeView treeView;
    float maxPinchInDistance;

    public void Initialize(JobTreeView treeView)
    {
        this.treeView = treeView;

        var distance = CalcDistance(treeView.Width);
        // Trees narrower than the view still get the fixed distance as the far limit.
        maxPinchInDistance = Mathf.Max(distance, MaxPinchOutDistance);
        transform.localPosition += new Vector3(0, treeView.Height / 2, 0);
        camera.transform.localPosition = Vector3.back * maxPinchInDistance;
    }

    public void FocusTween(Vector3 pos, Action callback)
    {
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", pos,
            "easytype", iTween.EaseType.linear,
            "time", TweenTime,
            "oncomplete", "OnCompletedTween",
            "oncompleteparams", callback,
            "oncompletetarget", gameObject
        ));
    }

    public void Focus(Vector3 pos)
    {
        transform.position = pos;
    }

    public void OnDrag(Gesture gesture)
    {
        var delta = (Vector2)gesture.deltaPosition * CalcRatioWorldAndScreen();
        transform.localPosition += (Vector3)delta;

        // Panning is held to ±Width/3 horizontally and to 0..Height vertically.
        var halfWidth = treeView.Width / 3;
        transform.localPosition = new Vector3(
            Mathf.Max(Mathf.Min(transform.localPosition.x, halfWidth), -halfWidth),
            Mathf.Max(Mathf.Min(transform.localPosition.y, treeView.Height), 0),
            0
        );
    }

    public void OnPinchIn(Gesture gesture)
    {
        // When the two zoom limits are within PinchableRange of each other, pinching does nothing.
        if (Mathf.Abs(maxPinchInDistance - MaxPinchOutDistance) < PinchableRange) { return; }

        camera.transform.localPosition += Vector3.forward * cameraSpdZ * gesture.deltaPinch * CalcRatioWorldAndScreen();
        camera.transform.localPosition = new Vector3(0, 0, -Mathf.Min(Mathf.Abs(camera.transform.localPosition.z), maxPinchInDistance));
    }

    public void OnPinchOut(Gesture gesture)
    {
        if (Mathf.Abs(maxPinchInDistance - MaxPinchOutDistance) < PinchableRange) { return; }

        camera.transform.localPosition += Vector3.back * cameraSpdZ * gesture.deltaPinch * CalcRatioWorldAndScreen();
        camera.transform.localPosition = new Vector3(0, 0, -Mathf.Max(Mathf.Abs(camera.transform.localPosition.z), MaxPinchOutDistance));
    }

    float CalcDistance(float frustumWidth)
    {
        var frustumHeight = frustumWidth / camera.aspect;
        // The result is half the frustum height divided by tan(fov/2); a width of 1600 at 16:9
        // gives a height of 900, and a 60° fov gives 450/tan30° ≈ 779.
        return frustumHeight * 0.5f / Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
    }

    float CalcRatioWorldAndScreen()
    {
        // Gives the frustum height at the camera's depth per screen pixel, which converts gesture
        // pixels into world units.
        var depth = 2 * camera.transform.position.z * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        return depth / Screen.height;
    }

    /// <summary>
    /// iTween calls this by name when the tween completes and passes "oncompleteparams" as the
    /// argument.
    /// </summary>
    void OnCompletedTween(Action callback) { if (callback != null) callback(); }
}
