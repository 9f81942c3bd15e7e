using System;
using Jalvezo.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The boot as the player runs it: IntroScene, the master version, the client database download
    // and decrypt, the title, then the account made and logged in from the title's tap.
    [Collection("Engine")]
    public class BootTests : IDisposable
    {
        public BootTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        [Fact]
        public void TheBootReachesTheTitleAndItsTapLogsIntoANewAccount()
        {
            using (var server = GameRun.StartServer())
            {
                Application.LoadLevel("IntroScene");
                GameRun.Until(() => Application.loadedLevelName == "TitleScene");
                Assert.True(ClientDbFileSystem.ExistsValidDB());

                GameRun.Tap("view.OnClickScreen");
                GameRun.Tap("CommonPopup(Clone).OnClickRight");
                GameRun.Until(() => server.State.LastLogin != null);
                Assert.Equal(User.Instance.PersonId, server.State.LastLogin.PersonId);
            }
        }
    }
}
