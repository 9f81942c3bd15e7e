/*
 * Wraps a WebSocketSharp socket in sequence-numbered framing so that a dropped connection can be
 * resumed without losing outgoing messages. Each binary frame begins with a 4-byte big-endian
 * number. Send pushes the payload into mm before adding that header, and on_message records the
 * incoming header and decodes the MsgPack body into Message objects for OnMessage. Once an
 * Authenticated message has supplied a reconnect key, a close, an error or a timeout leads to
 * silent_reconnect, which opens a second socket carrying the key and the last received sequence.
 * When a Reconnected message arrives, resend replays the stored messages and swaps that socket in;
 * the public callbacks fire only when no silent reconnect is started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using WebSocketSharp;
using MsgPack;
using System.IO;
using UnityEngine;
using System.Net.Sockets;
using Jackpot;
using System.Threading;
using ErrorEventArgs = WebSocketSharp.ErrorEventArgs;

namespace WSNet
{
    class WsWebSocket
    {
        /// <summary>
        /// Set by Authenticated and by the result of resend; cleared by Close and by close codes
        /// 1000 or 4101. It is read from socket callbacks and the retry timer, which is why it is
        /// volatile.
        /// </summary>
        private volatile bool shouldReconnect;

        /// <summary>
        /// True from silent_reconnect until resend, Close, a normal close, or an error that gives
        /// up. While it is true, Send only stores payloads, Rtt reports 0, and events from the old
        /// socket are ignored.
        /// </summary>
        private volatile bool isReconnecting;
        /// <summary>
        /// Taken by Send around choosing the socket and pushing into mm, and by resend around the
        /// replay and the socket swap.
        /// </summary>
        private object lockObj;

        private MessageMemory mm;
        private WebSocket ws;
        /// <summary>
        /// Non-null only between silent_reconnect and a successful resend.
        /// </summary>
        private WebSocket ws_r; // reconnecting
        private TimeoutDetector td;
        /// <summary>
        /// Header of the latest binary frame received; sent as X-Last-Seq when reconnecting.
        /// </summary>
        private uint lastRecvSeq;

        private string url;
        private string reconnectKey;
        /// <summary>
        /// Goes up by one on each silent reconnect, so the first attempt adds reconnect=1 to the
        /// query and the second adds reconnect=2.
        /// </summary>
        private int reconnectCount;
        /// <summary>
        /// Until the first silent reconnect this is default(DateTime), so the time since it is far
        /// beyond reconnectTimeout and counts as timed out in on_error.
        /// </summary>
        private DateTime reconnectStartTime;

        private Timer reconnectRetryTimer;

        /// <summary>
        /// Matches the four bytes handled by readUInt32BigEndian and writeUInt32BigEndian.
        /// </summary>
        private int frameHeaderLength = 4;
        private int reconnectTimeout = 15 * 1000; // 15 sec

        public System.Action OnOpen;
        public System.Action<CloseEventArgs> OnClose;
        public System.Action<ErrorEventArgs> OnError;
        public System.Action<Message> OnMessage;

        public System.Action OnTimeout;

        /// <summary>
        /// Only wires up the socket; nothing is opened until Connect is called.
        /// </summary>
        public WsWebSocket(String url) {
            lockObj = new object();
            shouldReconnect = false;
            isReconnecting = false;
            ws = new WebSocket(url);
            ws.OnMessage = on_message;
            ws.OnOpen = on_open;
            ws.OnClose = on_close;
            ws.OnError = on_error;
            ws.Log.SetOutput(Debug.LogError);
            
            td = new TimeoutDetector(on_timeout);
            mm = new MessageMemory(1024);
            lastRecvSeq = 0;
            reconnectCount = 0;
            this.url = url;
        }

        public void GetStatus(Dictionary<string, string> m)
        {
            m["SinceLastReceive"] = ws.SinceLastReceiveMS.ToString() + "[ms]";
            m["URL"] = ws.Url.ToString();
            m["shouldReconnect"] = shouldReconnect.ToString();
            m["isReconnecting"] = isReconnecting.ToString();
        }
        

        /// <summary>
        /// The old socket's handlers and logging are removed before it is closed, so its close and
        /// error events no longer reach this object. The new socket gets the same handlers plus the
        /// reconnect key and last sequence headers. ws still points at the old socket until resend
        /// swaps it out.
        /// </summary>
        private void silent_reconnect() {
            Debug.Log("silent_recconect");

            td.Stop();
            reconnectStartTime = DateTime.Now;

            isReconnecting = true;

            ws.OnOpen = null;
            ws.OnMessage = null;
            ws.OnError = null;
            ws.OnClose = null;
            ws.Log.SetOutput(null);
            if (ws.ReadyState == WebSocketState.CONNECTING || ws.ReadyState == WebSocketState.OPEN) {
                ws.Close(CloseStatusCode.ReconnectingClose);
            } 
            reconnectCount += 1;

            // Adds the reconnect parameter to the original room URL's query.
            UriBuilder ub = new UriBuilder(url);
            var query = QueryParameter.ParseQuery(ub.Query);
            query.AddParam("reconnect", reconnectCount.ToString());
            ub.Query = query.ToString();
            string url_r = ub.ToString();

            Debug.Log("Reconnect URL: " + url_r);

            ws_r = new WebSocket(url_r);
            ws_r.OnOpen = on_open;
            ws_r.OnMessage = on_message;
            ws_r.OnError = on_error;
            ws_r.OnClose = on_close;
            ws_r.CustomHeaders.Add("X-Reconnect-Key", reconnectKey);
            ws_r.CustomHeaders.Add("X-Last-Seq", lastRecvSeq.ToString());
            ws_r.Log.SetOutput(Debug.LogError);
            ws_r.Connect();
           
        }

        /// <summary>
        /// Runs on a timer thread and calls Connect again on the same reconnect socket that was
        /// captured when the retry was scheduled.
        /// </summary>
        private void _on_retry_reconnect(object o) {
            WebSocket w = o as WebSocket;
            if (w != null) {
                Debug.Log("_on_retry_reconnect");
                w.Connect();
            }
        }

        /// <summary>
        /// A single retry after 1000 ms; a period of -1 means the timer does not repeat. Each call
        /// replaces the field with a new timer.
        /// </summary>
        private void retry_reconnect()
        {
            reconnectRetryTimer = new System.Threading.Timer(new TimerCallback(_on_retry_reconnect),
                ws_r, 1000, -1);
        }

        /// <summary>
        /// last is the sequence the other side reports. The header carries mm.LastIndex, and
        /// entries from last + 1 onward are copied after it. For example, last = 7 and LastIndex =
        /// 10 logs 3 and copies from 8, while equal values send the header alone. isReconnecting is
        /// cleared before this check, so it is cleared even on failure.
        /// </summary>
        private bool resend(uint last) {
            lock(lockObj) {
                this.isReconnecting = false;
                using (MemoryStream baos = new MemoryStream()) {

                    byte[] buffer = new byte[frameHeaderLength];
                    writeUInt32BigEndian(buffer, mm.LastIndex);
                    baos.Write(buffer, 0, frameHeaderLength);

                    Debug.Log("resending " + (mm.LastIndex - last) + " messages.");
                    if (last != mm.LastIndex && !mm.CopyTo(baos, last + 1)) {
                        Debug.Log("reconnect failed." + last.ToString());
                        ws_r.Close(CloseStatusCode.ReconnectionLost);
                        // A false result sets shouldReconnect to false in on_message, which stops
                        // further silent reconnects.
                        return false;
                    }

                    ws_r.Send(baos.ToArray());
                }
                // From here on, Send and close handling use the reconnected socket as the main
                // one.
                this.ws = ws_r;
                td.Start(ws);
                ws_r = null;
            }
            return true;
        }

        private void on_message(object sender, WebSocketSharp.MessageEventArgs e) {
            if (e.IsBinary) {

                MemoryStream ms = new MemoryStream(e.RawData);

                // number of alreadyRecvdPackets.
                byte[] buffer = new byte[frameHeaderLength];
                // The frame's first four bytes are the sender's sequence number; the rest is a run
                // of MsgPack messages read until ReadMsgpack returns null.
                ms.Read(buffer, 0, frameHeaderLength);
                lastRecvSeq = readUInt32BigEndian(buffer);

                MsgPackReader reader = new MsgPackReader(ms);

                while (true) {
                    Message msg = Message.ReadMsgpack(reader);
                    if (msg == null) {
                        break;
                    }

                    switch (msg.Type) {
                        case MessageType.Reconnected:
                            // Reconnected and Authenticated are handled here and never reach
                            // OnMessage.
                            shouldReconnect = resend(msg.LastSeq);
                            break;

                        case MessageType.Authenticated:
                            reconnectKey = msg.ReconnectKey;
                            shouldReconnect = true;
                            break;
                        default:
                            if (OnMessage == null) {
                                Debug.LogError("OnMessage Handler is not set");
                            } else {
                                OnMessage(msg);
                            }
                            break;
                    }
                }
                
            } else if (e.IsText) {
                String str = e.Data;
                Debug.LogError("Received text message: " + str);
            } else {
                Debug.LogError("Unknown message type");
            }
        }

        /// <summary>
        /// During a reconnect, opening the new socket finishes nothing; the swap waits for a
        /// Reconnected message.
        /// </summary>
        private void on_open(object a, System.EventArgs e) {
            if (isReconnecting) {
            } else {
                if (OnOpen != null) {
                    OnOpen();
                }
                td.Start(ws);
            }
        }

        private void on_close(object o, System.EventArgs e_) {
            CloseEventArgs e = (CloseEventArgs)e_;
            // During a reconnect, the old socket's close is ignored, and so is the new socket's
            // close with code 1006 (abnormal closure). Any other close of the new socket reaches
            // the else branch while isReconnecting is still true, so it is reported through
            // OnClose instead of starting another reconnect.
            if (isReconnecting && o == ws) {
                Debug.Log("[WS]ignore old socket on_close");
            } else if (isReconnecting && o == ws_r && e.Code == 1006) {
                Debug.Log("[WS]ignore reconnecting socket on_close");
            } else {
                td.Stop();
                // Code 1000 is a normal WebSocket closure; it and 4101 turn off silent reconnects
                // for this object.
                if (e.Code == 1000 || e.Code == 4101) {
                    this.isReconnecting = false;
                    shouldReconnect = false;
                }
                if (shouldReconnect && !WebSocketSharp.Ext.IsNullOrEmpty(reconnectKey) && !isReconnecting) {
                    silent_reconnect();
                } else {
                    if (OnClose != null) {
                        OnClose(e);
                    }
                }
            }
        }

        private void on_error(object o, System.EventArgs e_) {
            ErrorEventArgs e = (ErrorEventArgs)e_;
            if (isReconnecting && o == ws) {
                // ignore
                return;
            }
            Debug.LogError("WebSocketError:" + e.Message);

            td.Stop();
            // Only these socket errors count as retryable, and only while a reconnect is running
            // and is less than 15 seconds old.
            SocketException se = e.Exception as SocketException;
            bool retryable = (se != null &&
                (se.SocketErrorCode == SocketError.NetworkUnreachable
                || se.SocketErrorCode == SocketError.NetworkDown
                || se.SocketErrorCode == SocketError.HostUnreachable
                || se.SocketErrorCode == SocketError.HostNotFound
                || se.SocketErrorCode == SocketError.HostDown
                || se.SocketErrorCode == SocketError.TryAgain));
            bool reconnectTimedout = DateTime.Now.Subtract(reconnectStartTime).TotalMilliseconds > reconnectTimeout;

            if (shouldReconnect && !WebSocketSharp.Ext.IsNullOrEmpty(reconnectKey) && !isReconnecting) {
                silent_reconnect();
            } else if (isReconnecting && retryable && ! reconnectTimedout) {

                Debug.Log("retry_reconnect");
                retry_reconnect();
            } else if (ws.ReadyState != WebSocketState.CLOSED || isReconnecting) {
                this.isReconnecting = false;
                if (OnError != null) {
                    Debug.Log("Call OnError");
                    OnError(e);
                }
            }
        }

        /// <summary>
        /// A timeout is handled like a close: it leads to a silent reconnect when one is allowed,
        /// and otherwise it is reported through OnTimeout.
        /// </summary>
        private void on_timeout() {
            td.Stop();
            if (shouldReconnect && !WebSocketSharp.Ext.IsNullOrEmpty(reconnectKey) && !isReconnecting) {
                silent_reconnect();
            } else {
                if (OnTimeout != null) {
                    OnTimeout();
                }
            }
        }

        public long Rtt {
            get {
                if (isReconnecting) {
                    return 0;
                } else {
                    return ws.Rtt;
                }
            }
        }

        public int ReceiveTimeout {
            get {
                return td.ReceiveTimeout;   
            }
            set {
                td.ReceiveTimeout = value;
            }
        }

        /// <summary>
        /// mm is cleared before the first open of a connection.
        /// </summary>
        public void Connect() {
            mm.Clear();
            ws.Connect();
        }

        /// <summary>
        /// Clearing shouldReconnect and isReconnecting first makes the resulting on_close report
        /// through OnClose instead of reconnecting.
        /// </summary>
        public void Close(CloseStatusCode code) {
            td.Stop();
            shouldReconnect = false;
            isReconnecting = false;
            if (ws.ReadyState == WebSocketState.CONNECTING || ws.ReadyState == WebSocketState.OPEN) {

                // for android
                if (code == CloseStatusCode.NoStatusCode)
                {
                    ws.Close();
                }
                else
                {
                    ws.Close(code);
                }

            }

            // There are a race issue that close_r fires at pending for port used.
            // So we close ws_r with suitable status code to prevent pending socket.
            if (ws_r != null) {
                if (ws_r.ReadyState == WebSocketState.CONNECTING || ws_r.ReadyState == WebSocketState.OPEN) {
                    ws_r.Close(CloseStatusCode.ReconnectionLost);
                }
            }

           
        }

        public void Close() {
            Close(CloseStatusCode.NoStatusCode);
        }

        /// <summary>
        /// Unlike Close, this leaves shouldReconnect set, so when a reconnect key exists the close
        /// leads to silent_reconnect.
        /// </summary>
        public void CloseForTestReconnect() {
            if (ws != null) {
                ws.Close();
            }
        }

        /// <summary>
        /// The payload is stored even during a reconnect, so resend can replay it later. When not
        /// reconnecting, it is sent at once with its index as a header: index 5 becomes the bytes
        /// 00 00 00 05 followed by the data.
        /// </summary>
        public void Send(byte[] data) {
  
            WebSocket target;
            uint idx;
          
            // lock mm and select valid ws
            lock (lockObj)
            {
                target = this.ws;
                idx = mm.NextIndex;
                mm.Push(data);
            }

            if (!isReconnecting) {
                using (MemoryStream baos = new MemoryStream()) {

                    byte[] buffer = new byte[frameHeaderLength];
                    writeUInt32BigEndian(buffer, idx);
                    baos.Write(buffer, 0, frameHeaderLength);

                    baos.Write(data, 0, data.Length);
                    target.Send(baos.ToArray());
                }
            }
        }

        /// <summary>
        /// On little-endian hosts the first byte is the most significant, so 00 00 01 02 reads as
        /// 258.
        /// </summary>
        private uint readUInt32BigEndian(byte[] b) {
            if (System.BitConverter.IsLittleEndian) {
                return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
            } else {
                return (uint)(b[3] << 24 | b[2] << 16 | b[1] << 8 | b[0]);
            }
        }

        /// <summary>
        /// On little-endian hosts, 258 is written as 00 00 01 02.
        /// </summary>
        private void writeUInt32BigEndian(byte[] b, uint x) {
            if (System.BitConverter.IsLittleEndian) {
                b[0] = (byte)(x >> 24);
                b[1] = (byte)(x >> 16);
                b[2] = (byte)(x >> 8);
                b[3] = (byte)(x >> 0);
            } else {
                b[3] = (byte)(x >> 24);
                b[2] = (byte)(x >> 16);
                b[1] = (byte)(x >> 8);
                b[0] = (byte)(x >> 0);
            }
        }
    }
}
