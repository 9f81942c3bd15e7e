using System;
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;
using Xunit;

// The engine stand-in (its objects, clock and scenes) is process-wide, and several areas' tests run frames on it:
// the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // The Unity life cycle as the game's own components meet it: EdgeDetect (Start, OnDestroy), TimeManager
    // (Awake on add, Update every frame, kept across scene loads), GameCtrl (a scene's controller) and
    // EasyTouchHandler (Awake, OnEnable, a coroutine stepped frame by frame, OnDisable/OnDestroy).
    public class UnityLifeCycleTests : IDisposable
    {
        public UnityLifeCycleTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        [Fact]
        public void ComponentsGetAwakeOnAddStartBeforeFirstUpdateUpdateEachFrameAndOnDestroyAtFrameEnd()
        {
            var cameraObject = new GameObject("EffectCamera");
            var edgeDetect = cameraObject.AddComponent<EdgeDetect>();
            Assert.NotNull(cameraObject.GetComponent<Camera>());           // [RequireComponent(typeof(Camera))]
            Assert.Null(GameObject.Find("Hide Render Camera"));            // EdgeDetect.Start has not run yet

            int firedAtFrame = -1;
            // TimeManager's queues are made in its Awake, which AddComponent (in Instance) must have called.
            TimeManager.Instance.Add(3, () => firedAtFrame = Time.frameCount);

            EngineHost.Step();
            Assert.NotNull(GameObject.Find("Hide Render Camera"));         // Start ran before the first Update
            Assert.Equal(-1, firedAtFrame);

            EngineHost.Run(3);
            Assert.Equal(3, firedAtFrame);                                 // one TimeManager.Update per frame

            UnityEngine.Object.Destroy(cameraObject);
            Assert.True(edgeDetect != null);                               // alive until the frame ends
            Assert.NotNull(GameObject.Find("Hide Render Camera"));
            EngineHost.Step();
            Assert.True(edgeDetect == null);
            Assert.Null(GameObject.Find("Hide Render Camera"));            // EdgeDetect.OnDestroy destroyed it
        }

        [Fact]
        public void ATimerRunsOnAcrossASceneLoadAgainstTheFixedClock()
        {
            EngineHost.RegisterScene("Game", typeof(GameCtrl));
            var leftOver = new GameObject("LeftOver");
            float firedAt = -1f;
            TimeManager.Instance.Add(0.5f, () => firedAt = Time.time);

            Application.LoadLevel("Game");
            Assert.Equal("Game", Application.loadedLevelName);
            Assert.True(leftOver == null);                                  // unloaded with the old scene
            Assert.Equal(GameCtrl.TARGET_FPS, Application.targetFrameRate); // the scene controller's Awake

            EngineHost.Run(14);
            Assert.Equal(-1f, firedAt);
            EngineHost.Run(2);
            Assert.InRange(firedAt, 0.5f - 0.001f, 0.5f + Time.FrameStep + 0.001f); // TimeManager was kept (DontDestroyOnLoad)
        }

        // A board object under the touch that counts the drags the handler delivers to it.
        class DragReceiver : MonoBehaviour, IDragReceiver
        {
            public readonly List<float> deltas = new List<float>();
            public void OnDrag(Gesture gesture) { deltas.Add(gesture.deltaPosition.x); }
        }

        [Fact]
        public void DragHandlerEasesOutADragInACoroutineAndStopsListeningOnDestroy()
        {
            var board = new GameObject("Board");
            board.transform.position = new Vector3(0f, 0f, 10f);
            board.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
            var receiver = board.AddComponent<DragReceiver>();

            var handlerObject = new GameObject("Handler");
            var handler = handlerObject.AddComponent<EasyTouchHandler>();   // its unset camera: a blank scene camera facing the board
            handler.SmoothDrag = true;
            handler.LayerMask = 1 << board.layer;
            Assert.Single(handlerObject.GetComponent<EasyTouch>().touchCameras);            // Awake
            Assert.Same(handlerObject.GetComponent<EasyTouch>(), EasyTouch.instance);      // OnEnable

            var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
            EasyTouch.Raise(EasyTouch.EventName.On_TouchDown, new Gesture { position = center });
            EasyTouch.Raise(EasyTouch.EventName.On_DragStart, new Gesture { position = center });
            EasyTouch.Raise(EasyTouch.EventName.On_Drag, new Gesture { position = center, deltaPosition = new Vector2(10f, 0f) });
            Assert.Equal(10f, Assert.Single(receiver.deltas));

            EasyTouch.Raise(EasyTouch.EventName.On_DragEnd, new Gesture { position = center });
            Assert.Single(receiver.deltas);                                 // the ease-out waits for the next frame
            EngineHost.Run(30);
            // handler.SmoothSec (0.3 s) of frames at 1/30 s, easing from 8 (80% of 10) down to 0.
            Assert.InRange(receiver.deltas.Count, 1 + 9, 1 + 10);
            Assert.True(receiver.deltas[1] < 8f && receiver.deltas[1] > receiver.deltas[2]);
            Assert.Equal(0f, receiver.deltas[receiver.deltas.Count - 1], 3);

            UnityEngine.Object.Destroy(handlerObject);
            EngineHost.Step();
            int count = receiver.deltas.Count;
            EasyTouch.Raise(EasyTouch.EventName.On_Drag, new Gesture { position = center, deltaPosition = new Vector2(10f, 0f) });
            Assert.Equal(count, receiver.deltas.Count);                     // unsubscribed in OnDisable/OnDestroy
        }
    }
}
