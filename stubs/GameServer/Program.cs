// Stand-in for the game's server: the console entry point. Listens on 127.0.0.1 at the port from
// `--port N` or the GAME_SERVER_PORT environment variable (default 8642) until stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8642;
            string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int parsed;
            if (!string.IsNullOrEmpty(env) && int.TryParse(env, out parsed)) {
                port = parsed;
            }
            for (int i = 0; i + 1 < args.Length; i++) {
                if (args[i] == "--port" && int.TryParse(args[i + 1], out parsed)) {
                    port = parsed;
                }
            }
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            // A terminated process still stops and removes its database file.
            var term = System.Runtime.InteropServices.PosixSignalRegistration.Create(System.Runtime.InteropServices.PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); });
            var server = Server.Start(port);
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/" + Peldaria.ApiDictionary.Version);
            stop.WaitOne();
            server.Dispose();
            term.Dispose();
            return 0;
        }
    }
}
