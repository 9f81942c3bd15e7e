/*
 * Creates a WebSocketSharp socket for a URL and assigns the given headers to its CustomHeaders.
 */
using System.Collections.Specialized;

using WebSocketSharp;

namespace WSNet
{
    public class WsNetWebSocket : WebSocket
    {
        public WsNetWebSocket(string url, NameValueCollection customHeaders) : base(url)
        {
            this.CustomHeaders = customHeaders;
        }
    }
}
