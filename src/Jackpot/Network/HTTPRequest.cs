using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Jackpot.Network
{
	public delegate void HTTPResponseHandler(HTTPRequest sender, HTTPResponse response);

	/// <summary>
	/// One HTTP request. Send starts it on a background task; when it ends, ResponseHandler (a 2xx
	/// status) or ErrorHandler (a transport error, an error status, or a timeout) runs on the main
	/// thread in the frame loop, through MainThreadDispatcher, with this request as sender.
	/// The body is either raw text (SetRawBody) or the parameters added with AddBody, sent as a
	/// JSON object.
	/// </summary>
	public class HTTPRequest
	{
		private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(30);
		private static readonly HttpClient client = CreateClient();

		private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, List<object>> bodies = new Dictionary<string, List<object>>();
		private readonly List<string> bodyKeys = new List<string>();
		private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();
		private string rawBody;

		public HTTPResponseHandler ResponseHandler;
		public HTTPResponseHandler ErrorHandler;

		public HTTPRequest(string url, HTTPMethod method, HTTPRequestType type)
		{
			Uri = new Uri(url);
			Method = method;
			RequestType = type;
		}

		public Uri Uri { get; private set; }

		public HTTPMethod Method { get; private set; }

		public HTTPRequestType RequestType { get; private set; }

		public void SetHeader(string name, string value)
		{
			headers[name] = value;
		}

		public string GetHeader(string name)
		{
			string value;
			return headers.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>
		/// A value kept with the request for its own code; it is not sent.
		/// </summary>
		public void SetAttribute(string name, object value)
		{
			attributes[name] = value;
		}

		public object GetAttribute(string name)
		{
			object value;
			return attributes.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>
		/// Sends text as the whole body instead of the parameters.
		/// </summary>
		public void SetRawBody(string text)
		{
			rawBody = text;
		}

		/// <summary>
		/// Adds a value to the body parameter key.
		/// </summary>
		public void AddBody(string key, object value)
		{
			List<object> values;
			if (!bodies.TryGetValue(key, out values))
			{
				values = new List<object>();
				bodies[key] = values;
				bodyKeys.Add(key);
			}
			values.Add(value);
		}

		/// <summary>
		/// The first value of the body parameter key as text, or null.
		/// </summary>
		public string GetBody(string key)
		{
			List<object> values;
			if (!bodies.TryGetValue(key, out values) || values.Count == 0)
			{
				return null;
			}
			return Convert.ToString(values[0]);
		}

		/// <summary>
		/// A copy of every body parameter with its values.
		/// </summary>
		public Dictionary<string, List<object>> GetAllBodies()
		{
			var copy = new Dictionary<string, List<object>>();
			foreach (var key in bodyKeys)
			{
				copy[key] = new List<object>(bodies[key]);
			}
			return copy;
		}

		/// <summary>
		/// The body text as it is sent: the raw body, or the parameters as a JSON object (a key
		/// added more than once is sent as a list).
		/// </summary>
		public string GetBodyText()
		{
			if (rawBody != null)
			{
				return rawBody;
			}
			var json = new Dictionary<string, object>();
			foreach (var key in bodyKeys)
			{
				var values = bodies[key];
				json[key] = values.Count == 1 ? values[0] : values;
			}
			return MiniJSON.Json.Serialize(json);
		}

		/// <summary>
		/// Starts the request. Call it on the main thread.
		/// </summary>
		public void Send()
		{
			MainThreadDispatcher.Initialize();
			OnBeforeSend();
			var message = CreateMessage();
			Task.Run(() => Run(message));
		}

		/// <summary>
		/// Runs in Send before the request is built: the place to set headers that depend on the
		/// final body (signatures).
		/// </summary>
		protected virtual void OnBeforeSend()
		{
		}

		private HttpRequestMessage CreateMessage()
		{
			var message = new HttpRequestMessage(Method == HTTPMethod.Post ? HttpMethod.Post : HttpMethod.Get, Uri);
			string contentType = null;
			foreach (var header in headers)
			{
				if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
				{
					contentType = header.Value;
				}
				else
				{
					message.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			if (Method == HTTPMethod.Post)
			{
				var content = new ByteArrayContent(Encoding.UTF8.GetBytes(GetBodyText()));
				content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/json");
				message.Content = content;
			}
			return message;
		}

		private async Task Run(HttpRequestMessage message)
		{
			HTTPResponse response;
			bool success = false;
			using (var timeout = new CancellationTokenSource(RequestTimeout))
			{
				try
				{
					using (var reply = await client.SendAsync(message, timeout.Token).ConfigureAwait(false))
					{
						var bytes = await reply.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						var replyHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						foreach (var header in reply.Headers.Concat(reply.Content.Headers))
						{
							replyHeaders[header.Key] = string.Join(",", header.Value);
						}
						int code = (int)reply.StatusCode;
						success = code >= 200 && code < 300;
						string errorText = success ? null : code + " " + reply.ReasonPhrase;
						response = new HTTPResponse((HTTPStatus)code, replyHeaders, bytes, errorText);
					}
				}
				catch (OperationCanceledException)
				{
					// A timeout: no status and no error text.
					response = new HTTPResponse(HTTPStatus.None, null, null, null);
				}
				catch (Exception e)
				{
					var inner = e;
					while (inner.InnerException != null)
					{
						inner = inner.InnerException;
					}
					response = new HTTPResponse(HTTPStatus.None, null, null, inner.Message);
				}
			}
			message.Dispose();
			MainThreadDispatcher.Post(() => Finish(success, response));
		}

		private void Finish(bool success, HTTPResponse response)
		{
			var handler = success ? ResponseHandler : ErrorHandler;
			if (handler != null)
			{
				handler(this, response);
			}
		}

		private static HttpClient CreateClient()
		{
			var handler = new HttpClientHandler();
			handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			handler.UseCookies = false;
			// A loopback server (the game's server stand-in) may use a self-signed certificate;
			// every other host must pass the normal validation.
			handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
				errors == SslPolicyErrors.None || IsLoopback(message.RequestUri);
			var httpClient = new HttpClient(handler);
			httpClient.Timeout = Timeout.InfiniteTimeSpan;
			return httpClient;
		}

		private static bool IsLoopback(Uri uri)
		{
			if (uri == null)
			{
				return false;
			}
			if (uri.IsLoopback || string.Equals(uri.Host, "localhost", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			IPAddress address;
			return IPAddress.TryParse(uri.Host.Trim('[', ']'), out address) && IPAddress.IsLoopback(address);
		}
	}
}
