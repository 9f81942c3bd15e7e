using Daughters;
using Jalvezo.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Runs frames of the process-wide engine stand-in, so it shares the Engine collection.
    [Collection("Engine")]
    public class ResourceTests
    {
        [Fact]
        public void AQueuedLoadItemCompletesInTheFrameLoop()
        {
            EngineHost.Reset();
            Texture2D loaded = null;
            var succeeded = false;
            var item = new BackgroundTextureLoadItem(ResourceFormat.Bundle, "bg_home", texture => loaded = texture);
            item.Load(LifeTimeEnum.OnLevelChange, CategoryEnum.Texture, PriorityEnum.Asynchronous, () => succeeded = true, () => { });
            Assert.False(succeeded);

            EngineHost.Step();

            Assert.True(succeeded);
            Assert.NotNull(loaded);
            Assert.Same(loaded, TextureLoader.Load(TextureFileSystem.GetBackgroundTexturePath(ResourceFormat.Bundle, "bg_home")));
        }

        [Fact]
        public void AnAsynchronousPoolableLoadSpawnsInTheNextFrameAndUnspawnedInstancesAreReused()
        {
            EngineHost.Reset();
            GameObject spawned = null;
            ResourceManagerBridge.LoadPoolableAsync("Default/Prefabs/UI/Common/Balloon", LifeTimeEnum.OnLevelChange,
                CategoryEnum.General, null, true, (go, name) => spawned = go);
            Assert.Null(spawned);

            EngineHost.Step();

            Assert.NotNull(spawned);
            Assert.True(ResourceManager.IsPoolManaged(spawned));
            ResourceManager.Unspawn(spawned);
            Assert.False(spawned.activeSelf);
            var again = ResourceManagerBridge.LoadPoolable("Default/Prefabs/UI/Common/Balloon", LifeTimeEnum.OnLevelChange, CategoryEnum.General, null, true);
            Assert.Same(spawned, again);
            Assert.True(again.activeSelf);
        }
    }
}
