using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The engine stand-in is process-wide: tests that run frames share this collection so they never run side by side.
    [CollectionDefinition("Engine")]
    public class EngineCollection { }

    // The Unity life cycle as the game's own components meet it: EdgeDetect (Start, OnDestroy), TimeManager
    // (Awake on add, Update every frame, kept across scene loads) and GameCtrl (a scene's controller).
    [Collection("Engine")]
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
            Assert.InRange(firedAt, 0.5f - 0.001f, 0.5f + 1f / 30f + 0.001f); // TimeManager was kept (DontDestroyOnLoad)
        }
    }
}
