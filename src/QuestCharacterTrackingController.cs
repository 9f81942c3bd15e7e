/*
 * Moves a character unit along a growing list of local-space waypoints, easing each step and
 * turning it to face the next point. The constructor seeds the list with the unit's current
 * position. Add appends a waypoint and rebuilds the step durations. Update runs each frame,
 * interpolates the current segment and takes one queued duration per finished step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestCharacterTrackingController {
    private static readonly float TransitionTime = 0.15f;

    private List<Vector3> points = new List<Vector3>();
    private Queue<float> transitionTimes = new Queue<float>();

    private QuestCharacterUnit target;

    private int currentIndex;
    private float localTransitionTime;
    private float deltaTime;
    public QuestCharacterTrackingController(QuestCharacterUnit target) {
        this.target = target;
        InitPosition(target.transform.localPosition);
    }

    public void Update() {
        if (target.InChainEffect) {
            return;
        }
        // A segment exists only while there is a point after currentIndex, so with one point the
        // unit stays still.
        if (currentIndex + 1 != points.Count) {
            deltaTime += Time.deltaTime;
            float percent = deltaTime / localTransitionTime;
            Vector3 point = Vector3.zero;
            var from = points[currentIndex];
            var to = points[currentIndex + 1];
            // On arrival, the leftover time is dropped rather than carried into the next segment.
            if (percent >= 1f) {
                point = to;
                deltaTime = 0;
                currentIndex++;
                target.Run(false);
                if (currentIndex + 1 != points.Count) {
                    target.Run(true);
                    target.transform.rotation = Rotate(points[currentIndex], points[currentIndex + 1]);
                    localTransitionTime = transitionTimes.Dequeue();
                }
            } else {
                // Per-axis linear interpolation: percent 0.25 places the unit a quarter of the way
                // from 'from' to 'to'.
                point.x = from.x * (1f - percent) + to.x * percent;
                point.y = from.y * (1f - percent) + to.y * percent;
                point.z = from.z * (1f - percent) + to.z * percent;
            }
            target.transform.localPosition = point;
        }
    }
    public void InitPosition(Vector3 point) {
        target.transform.localPosition = point;
        points.Clear();
        points.Add(point);
        currentIndex = 0;
        deltaTime = 0;

        localTransitionTime = TransitionTime;
        target.Run(false);
    }
    public void Add(Vector3 point) {
        points.Add(point);

        SetTransition();

        target.transform.rotation = Rotate(points[currentIndex], points[currentIndex + 1]);
    }

    private void SetTransition() {
        // Keeps the fraction of the current segment already walked, so rebuilding the timing
        // doesn't move the unit backward.
        float deltaPercent = 0f;
        deltaPercent = deltaTime / localTransitionTime;
        // This counts only the steps left, not the current point. After the
        // first entry is dequeued below, the queue holds exactly one time per later step.
        int num = points.Count - currentIndex - 1;
        float prev = 0;
        transitionTimes.Clear();
        for (int i = 0; i < num; i++) {
            // Squared progress makes the remaining steps sum to TransitionTime, with short early
            // steps and longer later ones. For num = 2, prog is 0.25 then 1, giving 0.0375 and
            // 0.1125 seconds.
            float prog = Mathf.Pow((i + 1) / (float)num, 2);
            float interval = (prog - prev) * TransitionTime;
            prev = prog;
            transitionTimes.Enqueue(interval);
        }
        localTransitionTime = transitionTimes.Dequeue();
        // Halfway through a step, a new 0.0375 s step resumes at 0.01875 s.
        deltaTime = localTransitionTime * deltaPercent;
        target.Run(true);
    }

    private Quaternion Rotate(Vector3 from, Vector3 to) {
        // Atan2 of x over z gives the yaw about y, 0 when facing +z; a move toward +x yields 90
        // degrees.
        var radian = Mathf.Atan2(to.x - from.x, to.z - from.z);
        var angle = radian * 180 / Mathf.PI;
        return Quaternion.Euler(0, angle, 0);
    }
}
