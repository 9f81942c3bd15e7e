// Stand-in for NGUI (UICamera): the event system. It holds the current camera, touch, key, control scheme
// and selection, and delivers a tap as NGUI does: OnPress(true), OnPress(false) and OnClick sent to the
// touched object. Tap is the entry the host (the player's "tap NAME") calls; there are no physics, so
// Raycast finds no collider.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }
    public enum ClickNotification { None, Always, BasedOnDelta }

    /// <summary>One finger's (or the mouse's) state during an event.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject last;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float pressTime;
        public float clickTime;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool touchBegan = true;
        public bool pressStarted;
        public bool dragStarted;
    }

    public static List<UICamera> list = new List<UICamera>();
    public static UICamera current;
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -100;
    public static KeyCode currentKey = KeyCode.None;
    public static ControlScheme currentScheme = ControlScheme.Touch;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static GameObject hoveredObject;
    public static GameObject fallThrough;

    static GameObject mCurrentSelection;

    public LayerMask eventReceiverMask = -1;
    Camera mCam;

    /// <summary>The camera this event system works for.</summary>
    public Camera cachedCamera
    {
        get
        {
            if (mCam == null) mCam = GetComponent<Camera>();
            return mCam;
        }
    }

    /// <summary>The selected (focused) object; changing it sends OnSelect(false) to the old one and OnSelect(true) to the new one.</summary>
    public static GameObject selectedObject
    {
        get { return mCurrentSelection; }
        set
        {
            if (mCurrentSelection == value) return;
            if (mCurrentSelection != null) Notify(mCurrentSelection, "OnSelect", false);
            mCurrentSelection = value;
            if (mCurrentSelection != null) Notify(mCurrentSelection, "OnSelect", true);
        }
    }

    public static UICamera mainCamera
    {
        get { return list.Count > 0 ? list[0] : null; }
    }

    /// <summary>The event system whose camera draws the given layer, else the first one.</summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (var cam in list)
        {
            Camera uc = cam.cachedCamera;
            if (uc != null && (uc.cullingMask & mask) != 0) return cam;
        }
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>Whether a collider of the UI lies under the screen point; with no physics, none does.</summary>
    public static bool Raycast(Vector3 inPos)
    {
        hoveredObject = null;
        return false;
    }

    /// <summary>Sends the event to the object by SendMessage, if it is active.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Host entry: a finger touches the target and lifts at once. As NGUI does, the target gets
    /// OnPress(true), becomes the selected object, then gets OnPress(false) and OnClick. With mouse, the first
    /// mouse button goes down and up at the pointer too (a button's tap by its handler, whose place on the
    /// screen no layout gives, leaves the mouse and a finger on the board alone).</summary>
    public static void Tap(GameObject target, bool mouse = true)
    {
        if (target == null) return;
        if (mouse) Input.tapFrame = Time.frameCount + 1;
        current = FindCameraForLayer(target.layer);
        currentScheme = ControlScheme.Touch;
        currentTouchID = 0;
        var touch = new MouseOrTouch();
        touch.current = target;
        touch.last = target;
        touch.pressed = target;
        touch.pressTime = Time.realtimeSinceStartup;
        if (current != null && current.cachedCamera != null)
        {
            Vector3 sp = current.cachedCamera.WorldToScreenPoint(target.transform.position);
            touch.pos = new Vector2(sp.x, sp.y);
        }
        touch.lastPos = touch.pos;
        lastTouchPosition = touch.pos;
        currentTouch = touch;
        hoveredObject = target;

        Notify(target, "OnPress", true);
        if (currentTouch == touch) selectedObject = target;
        touch.pressStarted = true;
        Notify(target, "OnPress", false);
        if (touch.clickNotification != ClickNotification.None)
        {
            touch.clickTime = Time.realtimeSinceStartup;
            Notify(target, "OnClick", null);
        }
        touch.pressed = null;
        currentTouch = null;
        currentTouchID = -100;
    }

    void Awake()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDestroy()
    {
        list.Remove(this);
        if (current == this) current = null;
    }
}
