using System;
using System.Collections.Specialized;
using System.Threading;

namespace WSNet
{
    /// <summary>WebSocket close codes, with WSNet's own codes for the reconnect protocol.</summary>
    public enum CloseStatusCode : ushort
    {
        Normal = 1000,
        Away = 1001,
        ProtocolError = 1002,
        UnsupportedData = 1003,
        NoStatusCode = 1005,
        Abnormal = 1006,
        InvalidData = 1007,
        PolicyViolation = 1008,
        TooBig = 1009,
        MandatoryExtension = 1010,
        ServerError = 1011,
        /// <summary>The client drops a socket to replace it with a reconnected one.</summary>
        ReconnectingClose = 4100,
        /// <summary>The session cannot be resumed; ends it for good.</summary>
        ReconnectionLost = 4101,
        /// <summary>The client was away (in the background) too long.</summary>
        UserUnresponsive = 4102,
    }

    public enum WebSocketState : ushort
    {
        CONNECTING = 0,
        OPEN = 1,
        CLOSING = 2,
        CLOSED = 3,
    }

    /// <summary>The socket's log, whose lines go to one output (none when set to null).</summary>
    public class WebSocketLog
    {
        private readonly WebSocketSharp.Logger inner;
        private Action<string> output;

        internal WebSocketLog(WebSocketSharp.Logger inner)
        {
            this.inner = inner;
            inner.Output = (data, file) =>
            {
                Action<string> o = output;
                if (o != null) o(data.Message);
            };
            inner.Level = WebSocketSharp.LogLevel.Error;
        }

        public void SetOutput(Action<string> output)
        {
            this.output = output;
        }
    }

    /// <summary>
    /// The WebSocket client WSNet is written against, carried by the served websocket-sharp client:
    /// handlers are plain fields (the old socket's are cleared when it is replaced), the sender of
    /// each event is this object, and a ping every two seconds keeps SinceLastReceiveMS and Rtt
    /// current. websocket-sharp sends no custom handshake headers, so CustomHeaders travel as
    /// cookies of the same names.
    /// </summary>
    public class WebSocket
    {
        private const int PingIntervalMs = 2000;

        private readonly WebSocketSharp.WebSocket inner;
        private readonly WebSocketLog log;
        private Timer pingTimer;
        private long lastReceiveTicks;
        private long rtt;

        public EventHandler OnOpen;
        public EventHandler<WebSocketSharp.MessageEventArgs> OnMessage;
        public EventHandler OnClose;
        public EventHandler OnError;

        public WebSocket(string url)
        {
            inner = new WebSocketSharp.WebSocket(url);
            CustomHeaders = new NameValueCollection();
            log = new WebSocketLog(inner.Log);
            lastReceiveTicks = DateTime.UtcNow.Ticks;
            inner.OnOpen += (s, e) =>
            {
                Touch();
                StartPing();
                EventHandler h = OnOpen;
                if (h != null) h(this, e);
            };
            inner.OnMessage += (s, e) =>
            {
                Touch();
                EventHandler<WebSocketSharp.MessageEventArgs> h = OnMessage;
                if (h != null) h(this, e);
            };
            inner.OnClose += (s, e) =>
            {
                StopPing();
                EventHandler h = OnClose;
                if (h != null) h(this, e);
            };
            inner.OnError += (s, e) =>
            {
                EventHandler h = OnError;
                if (h != null) h(this, e);
            };
        }

        public NameValueCollection CustomHeaders { get; set; }

        public WebSocketLog Log
        {
            get { return log; }
        }

        public Uri Url
        {
            get { return inner.Url; }
        }

        public WebSocketState ReadyState
        {
            get { return (WebSocketState)(ushort)inner.ReadyState; }
        }

        /// <summary>Milliseconds since the last frame (or pong) arrived.</summary>
        public long SinceLastReceiveMS
        {
            get { return (DateTime.UtcNow.Ticks - Interlocked.Read(ref lastReceiveTicks)) / TimeSpan.TicksPerMillisecond; }
        }

        /// <summary>The last ping's round trip in milliseconds.</summary>
        public long Rtt
        {
            get { return Interlocked.Read(ref rtt); }
        }

        public void Connect()
        {
            if (CustomHeaders != null)
            {
                foreach (string key in CustomHeaders.AllKeys)
                {
                    inner.SetCookie(new WebSocketSharp.Net.Cookie(key, CustomHeaders[key]));
                }
            }
            inner.Connect();
        }

        public void Send(byte[] data)
        {
            inner.Send(data);
        }

        public void Close()
        {
            StopPing();
            inner.Close();
        }

        public void Close(CloseStatusCode code)
        {
            StopPing();
            inner.Close((ushort)code);
        }

        private void Touch()
        {
            Interlocked.Exchange(ref lastReceiveTicks, DateTime.UtcNow.Ticks);
        }

        private void StartPing()
        {
            lock (inner)
            {
                if (pingTimer == null)
                {
                    pingTimer = new Timer(Ping, null, PingIntervalMs, PingIntervalMs);
                }
            }
        }

        private void StopPing()
        {
            lock (inner)
            {
                if (pingTimer != null)
                {
                    pingTimer.Dispose();
                    pingTimer = null;
                }
            }
        }

        private void Ping(object state)
        {
            if (inner.ReadyState != WebSocketSharp.WebSocketState.Open)
            {
                return;
            }
            long start = DateTime.UtcNow.Ticks;
            if (inner.Ping())
            {
                Interlocked.Exchange(ref rtt, (DateTime.UtcNow.Ticks - start) / TimeSpan.TicksPerMillisecond);
                Touch();
            }
        }
    }
}
