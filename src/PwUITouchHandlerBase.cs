/*
 * Forwards NGUI press, click and drag callbacks by SendMessage to a per-event target and method
 * name. A press first requests a lock from InputValidater.Instance for this instance and group.
 * Events without a lock are dropped. The lock is released in Update after press-up, or when the
 * component is disabled.
 */
using UnityEngine;
using Jalvezo.Common;
using System;
using System.Text.RegularExpressions;

[RequireComponent(typeof(UIWidget))]
public class PwUITouchHandlerBase : MonoBehaviour
{
    static private readonly InputValidater.Group DefaultGroup = new InputValidater.Group("AllCollider");

    static private readonly float DefaultWaitUnlockTime = 0.25f;

    protected enum Events
    {
        OnClick = 0,
        OnPressDown,
        OnPressUp,
        OnDragStart,
        OnDrag,
        OnDragEnd,

        Max
    }

    [HideInInspector, SerializeField]
    protected MonoBehaviour[] targets = new MonoBehaviour[(int)Events.Max];
    [SerializeField, HideInInspector]
    protected string[] methodNames = new string[(int)Events.Max];

    /// <summary>
    /// Passed to GetLock with each lock request.
    /// </summary>
    [HideInInspector, SerializeField]
    private float waitUnlockTime = DefaultWaitUnlockTime;

    public float WaitUnlockTime
    {
        get
        {
            return waitUnlockTime;
        }
        set
        {
            waitUnlockTime = value;
        }
    }

    [HideInInspector, SerializeField]
    private InputValidater.Group inputGroup = DefaultGroup;

    public InputValidater.Group InputGroup
    {
        get
        {
            return inputGroup;
        }
        set
        {
            inputGroup = value;
        }
    }

    private InputLockInfo lockInfo = null;

    public MonoBehaviour GetTarget(int index)
    {
        return targets[index];
    }

    public void SetTarget(MonoBehaviour target, int index)
    {
        targets[index] = target;
    }

    public string GetMethodName(int index)
    {
        return methodNames[index];
    }

    public void SetMethodName(string methodName, int index)
    {
        methodNames[index] = methodName;
    }

    private void OnClick()
    {
        // A click counts only while a lock taken on press is held.
        if (lockInfo == null)
        {
            return;
        }

        if (targets[(int)Events.OnClick] != null)
        {
            targets[(int)Events.OnClick].SendMessage(methodNames[(int)Events.OnClick]);
        }
    }

    private void OnPress(bool isPress)
    {
        if(lockInfo == null)
        {
            // Requested on the first press. A null result means the lock was refused, and the
            // press is ignored.
            lockInfo = InputValidater.Instance.GetLock(GetInstanceID(), WaitUnlockTime, InputGroup);
            if (lockInfo == null)
            {
                return;
            }
        }

        if (isPress)
        {
            if (targets[(int)Events.OnPressDown] != null)
            {
                targets[(int)Events.OnPressDown].SendMessage(methodNames[(int)Events.OnPressDown]);
            }
        }
        else
        {
            if (targets[(int)Events.OnPressUp] != null)
            {
                targets[(int)Events.OnPressUp].SendMessage(methodNames[(int)Events.OnPressUp]);
            }
            // 次の物理演算の後にロック解除を試みる
            isUnlock = true;
        }
    }

    private void OnDragStart()
    {
        if (lockInfo == null)
        {
            return;
        }

        // Resets the accumulated drag for this gesture.
        DragDistance = Vector2.zero;
        DragDirection = Vector2.zero;

        if (targets[(int)Events.OnDragStart] != null)
        {
            targets[(int)Events.OnDragStart].SendMessage(methodNames[(int)Events.OnDragStart]);
        }
    }

    public Vector2 DragDistance
    {
        get;
        private set;
    }

    public Vector2 DragDirection
    {
        get;
        private set;
    }

    private void OnDrag(Vector2 transform)
    {
        if (lockInfo == null)
        {
            return;
        }

        // Each call adds its delta, so DragDistance is the total drag since OnDragStart.
        DragDistance += transform;

        if (targets[(int)Events.OnDrag] != null)
        {
            targets[(int)Events.OnDrag].SendMessage(methodNames[(int)Events.OnDrag]);
        }
    }

    private void OnDragEnd()
    {
        if (lockInfo == null)
        {
            return;
        }

        var direction = new Vector3(DragDistance.x, DragDistance.y);
        // Example: a total of (3,4) gives a direction of (0.6,0.8). A near-zero total normalizes
        // to zero.
        direction = Vector3.Normalize(direction);
        DragDirection = new Vector2(direction.x, direction.y);

        if (targets[(int)Events.OnDragEnd] != null)
        {
            targets[(int)Events.OnDragEnd].SendMessage(methodNames[(int)Events.OnDragEnd]);
        }
    }

    bool isUnlock = false;

    /// <summary>
    /// Releasing the lock here, not in OnPress, keeps it held for callbacks that follow press-up,
    /// such as OnClick, which needs it.
    /// </summary>
    void Update()
    {
        if (isUnlock)
        {
            if (lockInfo != null)
            {
                lockInfo.Unlock(GetInstanceID());
                lockInfo = null;        
            }
            isUnlock = false;
        }
    }

    void OnDisable()
    {
        // Disabling releases the lock at once, so it is never left held by an inactive handler.
        if (lockInfo != null)
        {
            lockInfo.Unlock(GetInstanceID());
            lockInfo = null;
        }
    }
}
