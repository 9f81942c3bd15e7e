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
                foreach (var step in (Environment.GetEnvironmentVariable("PROBE") ?? "goto PartyScene;screen").Split(';'))
                {
                    Console.WriteLine("=== " + step);
                    if (step.StartsWith("goto ")) SceneManager.GotoSceneWithMenuSet(step.Substring(5));
                    else if (step.StartsWith("tap ")) GameRun.Tap(step.Substring(4));
                    else if (step.StartsWith("find ")) foreach (var o in UnityEngine.Object.FindObjectsOfType(typeof(SceneManager).Assembly.GetType(step.Substring(5)))) Console.WriteLine("found " + o.name);
                    else if (step == "screen") Console.WriteLine(player::Player.Program.Screen());
                    for (int i = 0; i < 150; i++) { EngineHost.Step(); System.Threading.Thread.Sleep(2); }
                }
            }
        }
    }
}
