using System;

/// <summary>
/// Waits for a number of asynchronous steps: each step calls FinishAsyncProcess when done, and the
/// action given runs once, when the last of them has finished.
/// </summary>
public class AsyncProcessObserver
{
    private int remaining;

    private Action onAllFinished;

    public AsyncProcessObserver(int asyncProcessCount, Action processCompleted)
    {
        this.remaining = asyncProcessCount;
        this.onAllFinished = processCompleted;
    }

    public void FinishAsyncProcess()
    {
        remaining--;
        if (remaining == 0 && onAllFinished != null)
        {
            var action = onAllFinished;
            onAllFinished = null;
            action();
        }
    }
}
