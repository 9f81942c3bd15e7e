/*
 * Runs linear tweens of a GameObject's local position, rotation or scale from one shared, hidden
 * component that persists across scene loads. Each public entry point reads the target's current
 * value, works out a start and an end value, and registers a transition object. Every frame,
 * Update advances all registered transitions; after that pass it calls the end callback of each
 * one that finished and drops it. Time-based transitions advance by elapsed seconds, and
 * scala-based ones by a fixed share per frame. Callers get a PwTransition handle to skip to the
 * end or cancel, or null when the arguments are rejected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Jalvezo.Common
{
    /// <summary>
    /// オブジェクトのアニメーションしてくれる君
    /// 新規作成ではなく、すでにあるTransitionManagerがすでにあればそれにアタッチされる
    /// </summary>
    public class TransitionManager : MonoBehaviour
    {
        /// <summary>
        /// Public handle returned to callers; these bodies do nothing, and the private subclasses
        /// supply the Skip and Cancel behaviour.
        /// </summary>
        public class PwTransition
        {
            public virtual void Skip() { }
            public virtual void Cancel() { }
        }
                
        /// <summary>
        /// Holds the state shared by every transition: rate is the interpolation factor, from 0 at
        /// from to 1 at to, and IsEnd tells the manager to remove the transition on its next
        /// Update.
        /// </summary>
        private class TransitionBase : PwTransition
        {
            protected GameObject target;
            protected Vector3 from;
            protected Vector3 to;
            protected float rate;
            private System.Action endEvent;

            public TransitionBase(GameObject target, Vector3 from, Vector3 to, System.Action endEvent)
            {
                this.target = target;
                this.from = from;
                this.to = to;
                this.rate = 0.0f;
                this.endEvent = endEvent;
                IsEnd = false;
            }

            public bool IsEnd { get; protected set; }

            public virtual void Update(float time) { }

            /// <summary>
            /// Skip and Cancel both end the transition and drop its callback, so the end event
            /// never runs for either; at this level neither moves the target, so after Cancel it
            /// stays where the last frame left it.
            /// </summary>
            public override void Skip()
            {
                IsEnd = true;
                endEvent = null;
            }

            public override void Cancel()
            {
                IsEnd = true;
                endEvent = null;
            }

            /// <summary>
            /// The manager calls this after its update pass, for each transition that has ended.
            /// </summary>
            public void CallEndEvent()
            {
                if (endEvent != null)
                {
                    endEvent();
                }
            }
        }

        private class LinearTimeTransition : TransitionBase
        {
            private float transitionTime;
            private float currentTime;

            /// <summary>
            /// The constructor applies rate 0 at once through the overridden UpdateValue, so the
            /// target snaps to from as soon as the transition is created, before the first frame.
            /// </summary>
            public LinearTimeTransition(GameObject target, Vector3 from, Vector3 to, float time, System.Action endEvent)
                : base(target, from, to, endEvent)
            {
                transitionTime = time;
                UpdateValue();
            }

            public override void Update(float time)
            {
                if (IsEnd)
                {
                    return;
                }

                // Rate is elapsed time over total time, clamped at 1. Example with time 0.12 and
                // 0.05-second frames: 0.05 gives about 0.42, 0.10 about 0.83, and 0.15 gives 1.25,
                // which is clamped to 1 and ends the transition. CheckArgs rejects a time of zero
                // or less, so this never divides by zero.
                currentTime += time;
                rate = currentTime / transitionTime;
                if (rate >= 1.0f)
                {
                    rate = 1.0f;
                    IsEnd = true;
                }
                UpdateValue();
            }

            /// <summary>
            /// Unlike the base Skip, this puts the target at the end value before ending; the end
            /// event is still dropped.
            /// </summary>
            public override void Skip()
            {
                base.Skip();
                rate = 1.0f;
                UpdateValue();
            }

            protected virtual void UpdateValue() { }
        }

        private class LinearTimeTranslateTransition : LinearTimeTransition
        {
            public LinearTimeTranslateTransition(GameObject target, Vector3 from, Vector3 to, float time, System.Action endEvent)
                : base(target, from, to, time, endEvent) { }

            protected override void UpdateValue()
            {
                if (target == null)
                {
                    return;
                }
                // Plain linear interpolation between from and to. A destroyed GameObject compares
                // equal to null in Unity, so the check above also covers a target destroyed
                // mid-transition, which then keeps running without touching anything.
                target.transform.localPosition = (from * (1.0f - rate)) + (to * rate);
            }
        }

        private class LinearTimeRotateTransition : LinearTimeTransition
        {
            public LinearTimeRotateTransition(GameObject target, Vector3 from, Vector3 to, float time, System.Action endEvent)
                : base(target, from, to, time, endEvent) { }

            protected override void UpdateValue()
            {
                if (target == null)
                {
                    return;
                }
                // The three Euler components are interpolated one by one and only then turned into
                // a rotation, so the path follows the numeric difference: going from 350 to 10
                // degrees on one axis turns 340 degrees backwards rather than 20 forwards.
                target.transform.localRotation = Quaternion.Euler((from * (1.0f - rate)) + (to * rate));
            }
        }

        private class LinearTimeScaleTransition : LinearTimeTransition
        {
            public LinearTimeScaleTransition(GameObject target, Vector3 from, Vector3 to, float time, System.Action endEvent)
                : base(target, from, to, time, endEvent) { }

            protected override void UpdateValue()
            {
                if (target == null)
                {
                    return;
                }
                target.transform.localScale = (from * (1.0f - rate)) + (to * rate);
            }
        }

        /// <summary>
        /// Advances by a fixed share of the path on every Update call and ignores the elapsed time
        /// passed in, so its duration depends on the frame count rather than on seconds.
        /// </summary>
        private class LinearScalaTransition : TransitionBase
        {
            private float addRate;

            public LinearScalaTransition(GameObject target, Vector3 from, Vector3 to, float scala, System.Action endEvent)
                : base(target, from, to, endEvent)
            {
                // A zero-length path ends the transition at construction; the manager still calls
                // its end event on its next Update.
                var diff = to - from;
                if (diff == Vector3.zero)
                {
                    IsEnd = true;
                    rate = 1.0f;
                }
                else
                {
                    // 経過時間が1なので、移動する方向の単位ベクトルを求めて、移動速度の大きさを掛けられた倍率分だけ
                    // 補間倍率を増やす。
                    var normal = Vector3.Normalize(diff);
                    // The normalised direction times scala has length scala, so addRate is scala
                    // divided by the path length. Example: from (0,0,0) to (10,0,0) with scala 5
                    // gives addRate 0.5, so the second Update reaches 1 and ends the transition.
                    var amount = normal * scala;
                    addRate = amount.magnitude / diff.magnitude;
                }
                UpdateValue();
            }

            public override void Update(float time)
            {
                if (IsEnd)
                {
                    return;
                }
                // As in the time-based version, the last step may overshoot 1 and is cut back, so
                // the target lands exactly on to.
                rate += addRate;
                if (rate >= 1.0f)
                {
                    rate = 1.0f;
                    IsEnd = true;
                }
                UpdateValue();
            }

            public override void Skip()
            {
                base.Skip();
                rate = 1.0f;
                UpdateValue();
            }

            /// <summary>
            /// Declared virtual again here because this branch does not derive from
            /// LinearTimeTransition; the three subclasses below override it in the same way as the
            /// time-based ones.
            /// </summary>
            protected virtual void UpdateValue() { }
        }

        private class LinearScalaTranslateTransition : LinearScalaTransition
        {
            public LinearScalaTranslateTransition(GameObject target, Vector3 from, Vector3 to, float scala, System.Action endEvent)
                : base(target, from, to, scala, endEvent) { }

            protected override void UpdateValue()
            {
                if (target == null)
                {
                    return;
                }
                target.transform.localPosition = (from * (1.0f - rate)) + (to * rate);
            }
        }
        private class LinearScalaRotateTransition : LinearScalaTransition
        {
            public LinearScalaRotateTransition(GameObject target, Vector3 from, Vector3 to, float scala, System.Action endEvent)
                : base(target, from, to, scala, endEvent) { }

            protected override void UpdateValue()
            {
                if (target == null)
                {
                    return;
                }
                target.transform.localRotation = Quaternion.Euler((from * (1.0f - rate)) + (to * rate));
            }
        }

        private class LinearScalaScaleTransition : LinearScalaTransition
        {
            public LinearScalaScaleTransition(GameObject target, Vector3 from, Vector3 to, float scala, System.Action endEvent)
                : base(target, from, to, scala, endEvent) { }

            protected override void UpdateValue()
            {
                if (target == null)
                {
                    return;
                }
                target.transform.localScale = (from * (1.0f - rate)) + (to * rate);
            }
        }

        /// <summary>
        /// Assigned only by the Instance getter; the list of running transitions belongs to this
        /// one component.
        /// </summary>
        private static TransitionManager instance;
        /// <summary>
        /// Every transition registered by the Transition helpers, in creation order; Update
        /// rebuilds and trims it each frame.
        /// </summary>
        private List<TransitionBase> transitionList;

        public static TransitionManager Instance
        {
            get
            {
                // Created lazily on first use. AddComponent runs Awake immediately on the new
                // active object, so transitionList exists before the first tween is added. The
                // object is hidden from the hierarchy and survives scene loads, so transitions and
                // their callbacks can outlive the scene that started them.
                if (instance == null)
                {
                    var go = new GameObject("TransitionManager");
                    instance = go.AddComponent<TransitionManager>();
                    go.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }

        /// <summary>
        /// By, From and To differ only in their two endpoints. By goes from the current value to
        /// current plus amount, From starts at current plus the offset and comes back to current,
        /// and To goes from current to the given value. Example: localPosition (1,0,0) with a
        /// MoveFrom offset of (0,2,0) jumps to (1,2,0) and returns to (1,0,0).
        /// </summary>
        public PwTransition MoveBy(GameObject target, Vector3 amount, float time, System.Action endEvent = null)
        {
            if (!CheckArgs(target, time))
            {
                return null;
            }
            return TransitionMove(target, target.transform.localPosition, target.transform.localPosition + amount, time, endEvent);
        }

        public PwTransition MoveFrom(GameObject target, Vector3 from, float time, System.Action endEvent = null)
        {
            if (!CheckArgs(target, time))
            {
                return null;
            }
            return TransitionMove(target, target.transform.localPosition + from, target.transform.localPosition, time, endEvent);
        }

        public PwTransition MoveTo(GameObject target, Vector3 to, float time, System.Action endEvent = null)
        {
            if (!CheckArgs(target, time))
            {
                return null;
            }
            return TransitionMove(target, target.transform.localPosition, to, time, endEvent);
        }

        public PwTransition RotateBy(GameObject target, Vector3 amount, float time, System.Action endEvent = null)
        {
            if (!CheckArgs(target, time))
            {
                return null;
            }
            // Rotation endpoints are built from the Euler angles of localRotation, which Unity
            // reports in the 0 to 360 range rather than as the angles that were originally
            // assigned.
            return TransitionRotate(target, target.transform.localRotation.eulerAngles, target.transform.localRotation.eulerAngles + amount, time, endEvent);
        }

        public PwTransition RotateFrom(GameObject target, Vector3 from, float time, System.Action endEvent = null)
        {
            if (!CheckArgs(target, time))
            {
                return null;
            }
            return TransitionRotate(target, target.transform.localRotation.eulerAngles + from, target.transform.localRotation.eulerAngles, time, endEvent);
        }

        public PwTransition RotateTo(GameObject target, Vector3 to, float time, System.Action endEvent = null)
        {
            if (!CheckArgs(target, time))
            {
                return null;
            }
            return TransitionRotate(target, target.transform.localRotation.eulerAngles, to, time, endEvent);
        }

        public PwTransition ScaleBy(GameObject target, Vector3 amount, float time, System.Action endEvent = null)
        {
            if (!CheckArgs(target, time))
            {
                return null;
            }
            return TransitionScale(target, target.transform.localScale, target.transform.localScale + amount, time, endEvent);
        }

        public PwTransition ScaleFrom(GameObject target, Vector3 from, float time, System.Action endEvent = null)
        {
            if (!CheckArgs(target, time))
            {
                return null;
            }
            return TransitionScale(target, target.transform.localScale + from, target.transform.localScale, time, endEvent);
        }

        public PwTransition ScaleTo(GameObject target, Vector3 to, float time, System.Action endEvent = null)
        {
            if (!CheckArgs(target, time))
            {
                return null;
            }
            return TransitionScale(target, target.transform.localScale, to, time, endEvent);
        }

        /// <summary>
        /// The scala variants take a per-frame speed, in the property's own units, instead of a
        /// duration; CheckArgs applies the same rule that it must be above zero.
        /// </summary>
        public PwTransition MoveByScala(GameObject target, Vector3 amount, float scala, System.Action endEvent = null)
        {
            if (!CheckArgs(target, scala))
            {
                return null;
            }
            return TransitionMoveScala(target, target.transform.localPosition, target.transform.localPosition + amount, scala, endEvent);
        }

        public PwTransition MoveFromScala(GameObject target, Vector3 from, float scala, System.Action endEvent = null)
        {
            if (!CheckArgs(target, scala))
            {
                return null;
            }
            return TransitionMoveScala(target, target.transform.localPosition + from, target.transform.localPosition, scala, endEvent);
        }

        public PwTransition MoveToScala(GameObject target, Vector3 to, float scala, System.Action endEvent = null)
        {
            if (!CheckArgs(target, scala))
            {
                return null;
            }
            return TransitionMoveScala(target, target.transform.localPosition, to, scala, endEvent);
        }

        public PwTransition RotateByScala(GameObject target, Vector3 amount, float scala, System.Action endEvent = null)
        {
            if (!CheckArgs(target, scala))
            {
                return null;
            }
            return TransitionRotateScala(target, target.transform.localRotation.eulerAngles, target.transform.localRotation.eulerAngles + amount, scala, endEvent);
        }

        public PwTransition RotateFromScala(GameObject target, Vector3 from, float scala, System.Action endEvent = null)
        {
            if (!CheckArgs(target, scala))
            {
                return null;
            }
            return TransitionRotateScala(target, target.transform.localRotation.eulerAngles + from, target.transform.localRotation.eulerAngles, scala, endEvent);
        }

        public PwTransition RotateToScala(GameObject target, Vector3 to, float scala, System.Action endEvent = null)
        {
            if (!CheckArgs(target, scala))
            {
                return null;
            }
            return TransitionRotateScala(target, target.transform.localRotation.eulerAngles, to, scala, endEvent);
        }

        public PwTransition ScaleByScala(GameObject target, Vector3 amount, float scala, System.Action endEvent = null)
        {
            if (!CheckArgs(target, scala))
            {
                return null;
            }
            return TransitionScaleScala(target, target.transform.localScale, target.transform.localScale + amount, scala, endEvent);
        }

        public PwTransition ScaleFromScala(GameObject target, Vector3 from, float scala, System.Action endEvent = null)
        {
            if (!CheckArgs(target, scala))
            {
                return null;
            }
            return TransitionScaleScala(target, target.transform.localScale + from, target.transform.localScale, scala, endEvent);
        }

        public PwTransition ScaleToScala(GameObject target, Vector3 to, float scala, System.Action endEvent = null)
        {
            if (!CheckArgs(target, scala))
            {
                return null;
            }
            return TransitionScaleScala(target, target.transform.localScale, to, scala, endEvent);
        }

        /// <summary>
        /// Rejects a null or destroyed target and a duration or speed of zero or less; every public
        /// entry point then returns null instead of a handle, so callers must allow for a null
        /// result.
        /// </summary>
        private bool CheckArgs(GameObject target, float value)
        {
            if (target == null)
            {
                return false;
            }
            if (value <= 0.0f)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each helper constructs the transition, which already applies its start value, and
        /// registers it; the first advance happens on the manager's next Update.
        /// </summary>
        private PwTransition TransitionMove(GameObject target, Vector3 from, Vector3 to, float time, System.Action endEvent = null)
        {
            var transition = new LinearTimeTranslateTransition(target, from, to, time, endEvent);
            transitionList.Add(transition);
            return transition;
        }

        private PwTransition TransitionRotate(GameObject target, Vector3 from, Vector3 to, float time, System.Action endEvent = null)
        {
            var transition = new LinearTimeRotateTransition(target, from, to, time, endEvent);
            transitionList.Add(transition);
            return transition;
        }

        private PwTransition TransitionScale(GameObject target, Vector3 from, Vector3 to, float time, System.Action endEvent = null)
        {
            var transition = new LinearTimeScaleTransition(target, from, to, time, endEvent);
            transitionList.Add(transition);
            return transition;
        }

        private PwTransition TransitionMoveScala(GameObject target, Vector3 from, Vector3 to, float scala, System.Action endEvent = null)
        {
            var transition = new LinearScalaTranslateTransition(target, from, to, scala, endEvent);
            transitionList.Add(transition);
            return transition;
        }

        private PwTransition TransitionRotateScala(GameObject target, Vector3 from, Vector3 to, float scala, System.Action endEvent = null)
        {
            var transition = new LinearScalaRotateTransition(target, from, to, scala, endEvent);
            transitionList.Add(transition);
            return transition;
        }

        private PwTransition TransitionScaleScala(GameObject target, Vector3 from, Vector3 to, float scala, System.Action endEvent = null)
        {
            var transition = new LinearScalaScaleTransition(target, from, to, scala, endEvent);
            transitionList.Add(transition);
            return transition;
        }

        void Awake()
        {
            this.transitionList = new List<TransitionBase>();
        }

        void Update()
        {
            var dt = Time.deltaTime;
            List<TransitionBase> endList = null;
            this.transitionList = this.transitionList.FindAll(t => t != null);
            // Finished transitions are only collected during this loop. Their callbacks run after
            // it, so a callback can start a new tween and add to transitionList without changing
            // the list while it is being enumerated. A tween started in a callback is first
            // advanced on the following frame.
            foreach (var transition in this.transitionList)
            {
                transition.Update(dt);
                if (transition.IsEnd)
                {
                    if (endList == null)
                    {
                        endList = new List<TransitionBase>();
                    }
                    endList.Add(transition);
                }
            }
            if (endList != null)
            {
                foreach (var transition in endList)
                {
                    // The end event runs after the final value was applied in this same frame, and
                    // before removal.
                    transition.CallEndEvent();
                    this.transitionList.Remove(transition);
                }
            }
        }
    }
}
