extern alias gameserver;
extern alias player;
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Test helper: the game's server stand-in on a free port with a fresh data folder, the player's
    // scene table, and frames run until a condition holds.
    public static class GameRun
    {
        public static gameserver::GameServer.Server StartServer()
        {
            for (int tries = 1; ; tries++)
            {
                try { return StartServer(FreePort()); }
                catch (SocketException) when (tries < 3) { } // another test took the port meanwhile
            }
        }

        static gameserver::GameServer.Server StartServer(int port)
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + port);
            EngineHost.Reset(); // PlayerPrefs from the new folder
            player::Player.Program.RegisterScenes();
            return gameserver::GameServer.Server.Start(port);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Whether the player's screen shows that line.
        public static bool Shows(string line) { return player::Player.Program.Screen().Contains(line); }

        public static void Until(Func<bool> done, int seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "timed out in " + player::Player.Program.Screen());
                EngineHost.Step();
                System.Threading.Thread.Sleep(5);
            }
        }

        // The player's tap, once the object shows: on the active object of that name, or "NAME.OnClickX" on the button
        // wired to that handler.
        public static void Tap(string name) { Until(() => player::Player.Program.Tap(name)); }

        // The app started anew on the same device: no login yet.
        public static void AppStartedAnew()
        {
            typeof(Jalvezo.Common.User).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        // What the game prints (its log, the platform's OpenURL) while the action runs.
        public static string Printed(Action action)
        {
            var log = new System.IO.StringWriter();
            var output = Console.Out;
            Console.SetOut(log);
            try { action(); }
            finally { Console.SetOut(output); }
            return log.ToString();
        }
    }
}
