using Daughters;
using Jalvezo.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ResourceTests
    {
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
