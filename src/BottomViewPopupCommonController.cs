using System;
using UnityEngine;

/// <summary>
/// The common content of a bottom view popup: a message and two buttons, allow and deny, each
/// calling the action set for it.
/// </summary>
public class BottomViewPopupCommonController : MonoBehaviour
{
    [SerializeField]
    private UILabel messageLabel;

    private Action allowEvent;

    private Action denyEvent;

    public void Init(string message, Action allowEvent, Action denyEvent)
    {
        this.messageLabel.text = message;
        this.allowEvent = allowEvent;
        this.denyEvent = denyEvent;
    }

    public void SetAllowButtonClickEvent(Action allowEvent)
    {
        this.allowEvent = allowEvent;
    }

    public void SetDenyButtonClickEvent(Action denyEvent)
    {
        this.denyEvent = denyEvent;
    }

    public void OnClickAllowButton()
    {
        if (allowEvent != null)
        {
            allowEvent();
        }
    }

    public void OnClickDenyButton()
    {
        if (denyEvent != null)
        {
            denyEvent();
        }
    }
}
