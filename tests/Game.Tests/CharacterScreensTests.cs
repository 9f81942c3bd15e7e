extern alias player;
extern alias gameserver;
using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    [Collection("Engine")]
    public class CharacterScreensTests : IDisposable
    {
        readonly ITestOutputHelper output;
        public CharacterScreensTests(ITestOutputHelper output) { this.output = output; EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        static void LogIn(gameserver::GameServer.Server server)
        {
            Application.LoadLevel("IntroScene");
            GameRun.Until(() => Application.loadedLevelName == "TitleScene");
            GameRun.Tap("view.OnClickScreen");
            GameRun.Tap("CommonPopup(Clone).OnClickRight");
            GameRun.Until(() => server.State.LastLogin != null);
        }

        [Fact]
        public void Probe()
        {
            using (var server = GameRun.StartServer())
            {
                LogIn(server);
                for (int i = 0; i < 200; i++) EngineHost.Step();
                output.WriteLine(player::Player.Program.Screen());
                SceneManager.GotoSceneWithMenuSet(Environment.GetEnvironmentVariable("PROBE_SCENE") ?? "PartyScene");
                for (int i = 0; i < 300; i++) { EngineHost.Step(); System.Threading.Thread.Sleep(2); }
                output.WriteLine(player::Player.Program.Screen());
            }
        }
    }
}
