using System;
using System.Threading;
using UnityEngine;

namespace WSNet
{
    /// <summary>
    /// Calls back once when the application has stayed paused (in the background) longer than the
    /// limit. Unity reports pauses to its objects' OnApplicationPause; a hidden object that lives
    /// across scenes hands them on here.
    /// </summary>
    internal class BackgroundDetector
    {
        private readonly Action onBackground;
        private readonly int limitMs;
        private readonly object lockObj = new object();
        private Timer timer;

        public BackgroundDetector(Action onBackground, int limitMs)
        {
            this.onBackground = onBackground;
            this.limitMs = limitMs;
            GameObject go = new GameObject("WSNetBackgroundDetector");
            go.AddComponent<PauseListener>().Detector = this;
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        public void OnApplicationPause(bool paused)
        {
            lock (lockObj)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
                if (paused)
                {
                    timer = new Timer(Fire, null, limitMs, Timeout.Infinite);
                }
            }
        }

        private void Fire(object state)
        {
            lock (lockObj)
            {
                if (timer == null)
                {
                    return;
                }
                timer.Dispose();
                timer = null;
            }
            onBackground();
        }

        internal class PauseListener : MonoBehaviour
        {
            public BackgroundDetector Detector;

            void OnApplicationPause(bool paused)
            {
                if (Detector != null)
                {
                    Detector.OnApplicationPause(paused);
                }
            }
        }
    }
}
