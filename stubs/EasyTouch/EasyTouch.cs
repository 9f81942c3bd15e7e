// Stand-in for EasyTouch: the touch-gesture component. Its gesture events are static C# events; the active
// instance raises touch down (each frame the host's finger is held) and touch up (where it lifts) from the
// first mouse button, as EasyTouch reads a device without touches. A host tap is NGUI's (a widget was hit,
// where the handlers drop the touch), so it raises nothing.
using System.Collections.Generic;
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
    public enum SwipeDirection { None, Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight, Other }
    public enum EventName { On_TouchDown, On_TouchUp, On_Drag, On_DragStart, On_DragEnd, On_Swipe, On_SwipeStart, On_SwipeEnd, On_Pinch, On_PinchIn, On_PinchOut, On_PinchEnd }

    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);
    public delegate void DragHandler(Gesture gesture);
    public delegate void DragStartHandler(Gesture gesture);
    public delegate void DragEndHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public delegate void SwipeStartHandler(Gesture gesture);
    public delegate void SwipeEndHandler(Gesture gesture);
    public delegate void PinchHandler(Gesture gesture);
    public delegate void PinchInHandler(Gesture gesture);
    public delegate void PinchOutHandler(Gesture gesture);
    public delegate void PinchEndHandler(Gesture gesture);

    public static event TouchDownHandler On_TouchDown;
    public static event TouchUpHandler On_TouchUp;
    public static event DragHandler On_Drag;
    public static event DragStartHandler On_DragStart;
    public static event DragEndHandler On_DragEnd;
    public static event SwipeHandler On_Swipe;
    public static event SwipeStartHandler On_SwipeStart;
    public static event SwipeEndHandler On_SwipeEnd;
    public static event PinchHandler On_Pinch;
    public static event PinchInHandler On_PinchIn;
    public static event PinchOutHandler On_PinchOut;
    public static event PinchEndHandler On_PinchEnd;

    public static EasyTouch instance;

    public LayerMask pickableLayers3D;
    public List<ECamera> touchCameras = new List<ECamera>();

    void Awake()
    {
        if (instance == null) instance = this;
    }

    void Update()
    {
        bool held = Input.GetMouseButton(0);
        if (instance != this || Time.frameCount == Input.tapFrame || Time.frameCount == Input.tapFrame + 1 || !(held || Input.GetMouseButtonUp(0))) return;
        Raise(held ? EventName.On_TouchDown : EventName.On_TouchUp, new Gesture { touchCount = 1, position = Input.mousePosition });
    }

    /// <summary>Raises the named gesture event to its subscribers.</summary>
    public static void Raise(EventName name, Gesture gesture)
    {
        switch (name)
        {
            case EventName.On_TouchDown: if (On_TouchDown != null) On_TouchDown(gesture); break;
            case EventName.On_TouchUp: if (On_TouchUp != null) On_TouchUp(gesture); break;
            case EventName.On_Drag: if (On_Drag != null) On_Drag(gesture); break;
            case EventName.On_DragStart: if (On_DragStart != null) On_DragStart(gesture); break;
            case EventName.On_DragEnd: if (On_DragEnd != null) On_DragEnd(gesture); break;
            case EventName.On_Swipe: if (On_Swipe != null) On_Swipe(gesture); break;
            case EventName.On_SwipeStart: if (On_SwipeStart != null) On_SwipeStart(gesture); break;
            case EventName.On_SwipeEnd: if (On_SwipeEnd != null) On_SwipeEnd(gesture); break;
            case EventName.On_Pinch: if (On_Pinch != null) On_Pinch(gesture); break;
            case EventName.On_PinchIn: if (On_PinchIn != null) On_PinchIn(gesture); break;
            case EventName.On_PinchOut: if (On_PinchOut != null) On_PinchOut(gesture); break;
            case EventName.On_PinchEnd: if (On_PinchEnd != null) On_PinchEnd(gesture); break;
        }
    }
}

/// <summary>A camera EasyTouch picks objects through, and whether it draws the GUI.</summary>
public class ECamera
{
    public Camera camera;
    public bool guiCamera;

    public ECamera(Camera cam, bool gui)
    {
        camera = cam;
        guiCamera = gui;
    }
}

/// <summary>One gesture's data as EasyTouch passes it to the event handlers.</summary>
public class Gesture
{
    public int fingerIndex;
    public int touchCount;
    public Vector2 startPosition;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float actionTime;
    public float deltaTime;
    public EasyTouch.SwipeDirection swipe;
    public float swipeLength;
    public Vector2 swipeVector;
    public float deltaPinch;
    public GameObject pickObject;
}
