using System;
using System.Threading;

namespace WSNet
{
    /// <summary>
    /// Calls back once when the application has stayed paused (in the background) longer than the
    /// limit. The host reports pauses through OnApplicationPause, as Unity does to its objects.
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
    }
}
