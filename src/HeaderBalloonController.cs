/*
 * Shows and hides the experience balloon through a small state machine driven by iTween scaling
 * and Update. OpenOrClose starts the opening tween from Closed, and its completion message
 * OnOpened marks the balloon Opened. Update then counts the open time and starts the closing tween
 * after ViewTime seconds, after which OnClosed marks it Closed. Close skips the animation and
 * stops any running tween.
 */
using UnityEngine;

public class HeaderBalloonController : MonoBehaviour
{
    private static readonly float TransitionTime = 0.125f;
    private static readonly float ViewTime = 2.25f;

    /// <summary>
    /// These strings are method names iTween calls on this game object when a tween ends, so
    /// renaming OnOpened or OnClosed breaks the transitions.
    /// </summary>
    private static readonly string OpenedEvent = "OnOpened";
    private static readonly string ClosedEvent = "OnClosed";

    [SerializeField]
    [ObjectLabel("現在の経験値", typeof(UILabel))]
    private UILabel currentExpLabel;

    [SerializeField]
    [ObjectLabel("次のレベルまでの経験値", typeof(UILabel))]
    private UILabel expLabel;

    private State state;
    private float time;

    public void SetExp(int currentExp, int exp)
    {
        currentExpLabel.text = currentExp.ToString();
        expLabel.text = exp.ToString();
    }

    public void OpenOrClose()
    {
        if (state == State.Closed)
        {
            state = State.Opening;
            ScaleTo(Vector3.one, OpenedEvent);
        }
        else if (state == State.Opened)
        {
            // Setting time to ViewTime makes the next Update start closing, so a tap while open
            // closes the balloon; taps during Opening or Closing do nothing.
            time = ViewTime;
        }
    }

    public void Close()
    {
        state = State.Closed;
        transform.localScale = Vector3.zero;
        time = 0;

        // Stopping the tween keeps a pending completion message from switching the state after the
        // forced close.
        iTween.Stop(gameObject);
    }

    private void ScaleTo(Vector3 size, string completeFunction)
    {
        iTween.ScaleTo(gameObject, iTween.Hash(
            "x", size.x,
            "y", size.y,
            "z", size.z,
            "time", TransitionTime,
            "islocal", true,
            "easetype", iTween.EaseType.easeInCubic,
            "onComplete", completeFunction,
            "onCompleteTarget", gameObject,
            "ignoreTimeScale", true));
    }

    private void OnOpened()
    {
        state = State.Opened;
    }

    private void OnClosed()
    {
        state = State.Closed;
    }

    private void Awake()
    {
        state = State.Closed;
        transform.localScale = Vector3.zero;
        time = 0;
    }

    private void Update()
    {
        if (state == State.Opened)
        {
            time += Time.deltaTime;
            if (time >= ViewTime)
            {
                state = State.Closing;
                ScaleTo(Vector3.zero, ClosedEvent);
                time = 0;
            }
        }
    }

    private enum State
    {
        None,
        Opening,
        Opened,
        Closing,
        Closed
    }
}
