// Stand-in for the game's server: the HTTP side (HttpListener on an internal loopback port, behind Front). Each request goes
// first to the WSNet endpoints and the chat (Chat/ChatServer.cs), then to the client database download, then to the API handler of
// its path under /<ApiDictionary.Version>. Every API answer is a JSON object carrying `timestamp`
// and `error_code`, with the X-SV-SYMBOL header the client's responses require.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Peldaria;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        private readonly HttpListener listener;
        private readonly Front front;
        private readonly Thread thread;
        private readonly MethodInfo wsNetHook;
        private volatile bool stopping;

        public int Port { get; private set; }
        public GameState State { get; private set; }
        public byte[] EncryptedClientDb { get; private set; }

        /// <summary>Builds the client database and the state, then answers on 127.0.0.1:port.</summary>
        public static Server Start(int port)
        {
            return new Server(port);
        }

        private Server(int port)
        {
            Port = port;
            var db = ClientDb.Build();
            State = new GameState(db);
            EncryptedClientDb = ClientDb.Encrypt(db.FileBytes);
            // The WSNet part lives in WsNet/WsNetEndpoints.cs.
            Type ws = Array.Find(typeof(Server).Assembly.GetTypes(), t => t.Name == "WsNetEndpoints");
            wsNetHook = ws == null ? null : ws.GetMethod("TryHandle", new Type[] { typeof(HttpListenerContext) });
            // The HttpListener answers on an internal port; the public port's front passes it plain
            // and TLS connections alike.
            int inner = Front.FreePort();
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + inner + "/");
            listener.Start();
            try {
                front = new Front(port, inner);
            }
            catch (Exception) {
                listener.Close();
                State.Masters.Db.Dispose();
                throw;
            }
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        private void Loop()
        {
            while (!stopping) {
                HttpListenerContext ctx;
                try {
                    ctx = listener.GetContext();
                }
                catch (Exception) {
                    if (stopping) { return; }
                    continue;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            try {
                if (wsNetHook != null && (bool)wsNetHook.Invoke(null, new object[] { ctx })) {
                    return;
                }
                if (ChatService.ChatServer.TryHandle(ctx)) {
                    return;
                }
                string path = ctx.Request.Url.AbsolutePath;
                string prefix = "/" + ApiDictionary.Version;
                if (!path.StartsWith(prefix + "/")) {
                    Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                    return;
                }
                path = path.Substring(prefix.Length);
                if (path == "/tools/client_db") {
                    Reply(ctx, 200, "application/octet-stream", EncryptedClientDb);
                    return;
                }
                if (ctx.Request.HttpMethod == "GET") {
                    // Web views (notices, gacha contents, web pages) load pages with a GET.
                    string page;
                    lock (State) { page = Pages.Get(State, path, ctx.Request.QueryString); }
                    Reply(ctx, page == null ? 404 : 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(page ?? "<html><body>not found</body></html>"));
                    return;
                }
                Api.Handler handler;
                if (!Api.Routes.TryGetValue(path, out handler)) {
                    Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("no such api: " + path));
                    return;
                }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) {
                    body = reader.ReadToEnd();
                }
                var call = new Call(State, body, ctx.Request.Headers, ctx.Request.Url.PathAndQuery) { Host = ctx.Request.Headers["Host"] ?? ctx.Request.Url.Authority };
                Dictionary<string, object> answer;
                ErrorCode code = ErrorCode.SUCCESS;
                string text;
                lock (State) {
                    try {
                        if (State.Maintenance != null) { throw new ApiException(ErrorCode.MAINTENANCE); }
                        call.Resolve(path);
                        answer = handler(call) ?? new Dictionary<string, object>();
                    }
                    catch (ApiException e) {
                        code = e.Code;
                        answer = new Dictionary<string, object>();
                        if (code == ErrorCode.MAINTENANCE) { answer["description"] = State.Maintenance; }
                    }
                    catch (Exception e) {
                        // A request the handler cannot read (a missing id, a malformed list) is a bad request.
                        Console.Error.WriteLine("GameServer: " + path + ": " + e.Message);
                        code = ErrorCode.BAD_REQUEST;
                        answer = new Dictionary<string, object>();
                    }
                    answer["timestamp"] = State.Now;
                    answer["error_code"] = (long)code;
                    text = Json.Write(answer);
                }
                string signature = call.AnswerSignature(text);
                if (signature != null) {
                    ctx.Response.Headers["X-SIGNATURE"] = signature;
                }
                ctx.Response.Headers["X-SV-SYMBOL"] = State.Symbol;
                Reply(ctx, 200, "application/json", Encoding.UTF8.GetBytes(text));
            }
            catch (Exception e) {
                Console.Error.WriteLine("GameServer: " + e);
                try { Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
            }
        }

        private static void Reply(HttpListenerContext ctx, int status, string type, byte[] bytes)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }

        public void Dispose()
        {
            if (stopping) { return; }
            stopping = true;
            front.Dispose();
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
            State.Masters.Db.Dispose();
        }
    }

    /// <summary>An answer with a non-SUCCESS error_code.</summary>
    public class ApiException : Exception
    {
        public ErrorCode Code { get; private set; }
        public ApiException(ErrorCode code) : base(code.ToString()) { Code = code; }
    }
}
