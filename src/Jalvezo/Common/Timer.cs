/*
 * Countdown objects that a caller polls by calling Update once per tick. Update returns true once
 * the limit or condition is reached and fires the callback. It keeps returning true, and firing
 * again, on every later call. Release drops the callbacks and forces the finished state, so the
 * next Update returns true silently.
 */
using System;

namespace Jalvezo.Common
{
    public abstract class Timer
    {
        protected System.Action endEvent;

        protected Timer()
        {
        }

        public virtual bool Update(float time)
        {
            // A bare Timer counts as finished immediately.
            return true;
        }

        public virtual void Release()
        {
            endEvent = null;
        }
    }

    public class RealTimeTimer : Timer
    {
        protected float limitTime;

        public RealTimeTimer(float limitTime, System.Action endEvent)
        {
            this.limitTime = limitTime;
            this.endEvent = endEvent;
            LifeTime = 0;
        }

        public float LifeTime
        {
            get;
            protected set;
        }

        public override bool Update(float time)
        {
            // time is added as elapsed seconds. Example: limit 1.0 with steps of 0.4 fires on the
            // third call, at 1.2.
            LifeTime += time;
            if (LifeTime >= limitTime)
            {
                if (endEvent != null)
                {
                    endEvent();
                }
                return true;
            }
            return false;
        }

        public override void Release()
        {
            base.Release();
            // Jumping to the limit makes the next Update return true without a callback.
            LifeTime = limitTime;
        }
    }

    public class FrameTimer : Timer
    {
        protected int limitFrame;

        public FrameTimer(int limitFrame, System.Action endEvent)
        {
            this.limitFrame = limitFrame;
            this.endEvent = endEvent;
            CurrentFrame = 0;
        }

        public int CurrentFrame
        {
            get;
            protected set;
        }

        public override bool Update(float time)
        {
            // time is ignored and each call counts one frame. A limit of 3 fires on the third
            // call, and a limit of 0 or less fires on the first.
            CurrentFrame++;
            if (CurrentFrame >= limitFrame)
            {
                if (endEvent != null)
                {
                    endEvent();
                }
                return true;
            }
            return false;
        }

        public override void Release()
        {
            base.Release();
            CurrentFrame = limitFrame;
        }
    }

    public class TriggerWait : Timer
    {
        private Func<bool> executeJudgeFunction;

        public TriggerWait(Action triggerEvent, Func<bool> executeJudgeFunction = null)
        {
            endEvent = triggerEvent;
            // With a judge function, IsExecute is recomputed on every Update. Without one, the
            // trigger fires once something sets IsExecute to true.
            this.executeJudgeFunction = executeJudgeFunction;
            IsExecute = false;
        }

        public bool IsExecute { get; set; }

        public override bool Update(float time = 0)
        {
            if (executeJudgeFunction != null)
            {
                IsExecute = executeJudgeFunction();
            }
            if (IsExecute)
            {
                if (endEvent != null)
                {
                    endEvent();
                }
                return true;
            }
            return false;
        }

        public override void Release()
        {
            base.Release();
            // With a judge function, this is overwritten by the next Update.
            IsExecute = true;
        }
    }

    public class RealTimeExtendTimer<T> : RealTimeTimer
    {
        private T target;
        private Action<T> extendExdEvent;

        /// <summary>
        /// The base gets a null callback; Update is overridden to pass target to the typed callback
        /// instead.
        /// </summary>
        public RealTimeExtendTimer(float limitTime, Action<T> endEvent, T target) : base(limitTime, null)
        {
            this.extendExdEvent = endEvent;
            this.target = target;
        }

        public override bool Update(float time)
        {
            LifeTime += time;
            if (LifeTime >= limitTime)
            {
                if (extendExdEvent != null)
                {
                    extendExdEvent(target);
                }
                return true;
            }
            return false;
        }

        public override void Release()
        {
            base.Release();
            extendExdEvent = null;
        }
    }

    public class FrameExtendTimer<T> : FrameTimer
    {
        private T target;
        private Action<T> extendExdEvent;

        public FrameExtendTimer(int limitFrame, Action<T> endEvent, T target) : base(limitFrame, null)
        {
            // Repeats assignments the base constructor has already made.
            this.limitFrame = limitFrame;
            this.extendExdEvent = endEvent;
            this.target = target;
            CurrentFrame = 0;
        }

        public override bool Update(float time)
        {
            CurrentFrame++;
            if (CurrentFrame >= limitFrame)
            {
                if (extendExdEvent != null)
                {
                    extendExdEvent(target);
                }
                return true;
            }
            return false;
        }

        public override void Release()
        {
            base.Release();
            extendExdEvent = null;
        }
    }
}
