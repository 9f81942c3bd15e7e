extern alias gameserver;
extern alias player;
using System;
using System.Net;
using System.Net.Sockets;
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
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "boot-test-" + Guid.NewGuid().ToString("N")));
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + port);
            using (var server = gameserver::GameServer.Server.Start(port))
            {
                player::Player.Program.RegisterScenes();
                Application.LoadLevel("IntroScene");
                RunUntil(() => Application.loadedLevelName == "TitleScene");
                Assert.True(ClientDbFileSystem.ExistsValidDB());

                GameObject.Find("view").SendMessage("OnClickScreen");
                RunUntil(() => GameObject.Find("CommonPopup(Clone)") != null);
                GameObject.Find("CommonPopup(Clone)").SendMessage("OnClickRight");
                RunUntil(() => server.State.LastLogin != null);
                Assert.Equal(User.Instance.PersonId, server.State.LastLogin.PersonId);
            }
        }

        static void RunUntil(Func<bool> done)
        {
            var end = DateTime.UtcNow.AddSeconds(20);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                EngineHost.Step();
                System.Threading.Thread.Sleep(5);
            }
        }
    }
}
