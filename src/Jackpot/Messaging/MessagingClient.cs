using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;

namespace Jackpot.Messaging
{
	/// <summary>
	/// A connection to the chat service for one user, a WebSocket to the service's address:
	/// channels (the world chat, direct chats), talks and the users' profiles. Each call is a JSON
	/// request {"id", "op", ...} answered with {"id", "result"} or {"id", "error", "message"}, and
	/// answers through its callbacks; TalkReceived tells of talks ({"talk"}) that others post to the
	/// user's channels. Callbacks and talks run on the main thread (MainThreadDispatcher).
	/// </summary>
	public class MessagingClient
	{
		private readonly Dictionary<int, Action<JObject>> pending = new Dictionary<int, Action<JObject>>();
		private WebSocket socket;
		private string userId;
		private int lastId;

		public bool IsConnected
		{
			get { return socket != null && userId != null; }
		}

		public string UserId
		{
			get { return socket == null ? null : userId; }
		}

		public event Action<Talk> TalkReceived;

		/// <param name="uri">the service's address (from the login reply)</param>
		/// <param name="appCode">the game's code at the service (from the login reply)</param>
		/// <param name="info">the game's own profile data for other users</param>
		public void Connect(string uri, string appCode, string userId, string name, string info, Action onConnected, Action<MessagingError> onError)
		{
			Disconnect();
			MainThreadDispatcher.Initialize();
			var ws = new WebSocket(uri);
			socket = ws;
			ws.OnMessage += (sender, e) => OnMessage(ws, JObject.Parse(e.Data));
			ws.OnClose += (sender, e) => MainThreadDispatcher.Post(() => OnClosed(ws));
			var request = new JObject { { "app_code", appCode }, { "user_id", userId }, { "name", name }, { "info", info } };
			string text = Request("connect", request, result =>
			{
				this.userId = userId;
				if (onConnected != null)
				{
					onConnected();
				}
			}, onError, MessagingErrorKind.LoginFailed);
			Task.Run(() =>
			{
				ws.Connect();
				if (ws.ReadyState == WebSocketState.Open)
				{
					ws.Send(text);
				}
				else
				{
					MainThreadDispatcher.Post(() => OnClosed(ws));
				}
			});
		}

		public void Disconnect()
		{
			var ws = socket;
			socket = null;
			userId = null;
			pending.Clear();
			if (ws != null)
			{
				Task.Run(() => ws.Close());
			}
		}

		public void JoinWorldChannel(string channelId, Action<Channel> onJoined, Action<MessagingError> onError)
		{
			Call("join_world", new JObject { { "channel_id", channelId } }, r => onJoined(ToChannel(r)), onError);
		}

		public void LeaveWorldChannel(string channelId, Action onLeft, Action<MessagingError> onError)
		{
			Call("leave_world", new JObject { { "channel_id", channelId } }, r =>
			{
				if (onLeft != null)
				{
					onLeft();
				}
			}, onError);
		}

		public void OpenDirectChannel(string otherUserId, Action<Channel> onOpened, Action<MessagingError> onError)
		{
			Call("open_direct", new JObject { { "user_id", otherUserId } }, r => onOpened(ToChannel(r)), onError);
		}

		public void GetChannels(Action<List<Channel>> onChannels, Action<MessagingError> onError)
		{
			Call("channels", new JObject(), r => onChannels(r.Select(ToChannel).ToList()), onError);
		}

		public void Talk(string channelId, string message, Action<Talk> onTalked, Action<MessagingError> onError)
		{
			Call("talk", new JObject { { "channel_id", channelId }, { "message", message } }, r =>
			{
				var talk = ToTalk(r);
				if (onTalked != null)
				{
					onTalked(talk);
				}
			}, onError);
		}

		/// <summary>The latest talks of a channel, oldest first, at most max.</summary>
		public void GetTalks(string channelId, int max, Action<List<Talk>> onTalks, Action<MessagingError> onError)
		{
			Call("talks", new JObject { { "channel_id", channelId }, { "max", max } }, r => onTalks(r.Select(ToTalk).ToList()), onError);
		}

		/// <summary>The profiles of the users the service knows among userIds.</summary>
		public void GetUsers(IEnumerable<string> userIds, Action<List<User>> onUsers, Action<MessagingError> onError)
		{
			Call("users", new JObject { { "user_ids", new JArray(userIds.ToArray()) } },
				r => onUsers(r.Select(u => new User((string)u["UserId"], (string)u["Name"], (string)u["Info"])).ToList()), onError);
		}

		private void Call(string op, JObject request, Action<JToken> onResult, Action<MessagingError> onError)
		{
			if (!IsConnected)
			{
				if (onError != null)
				{
					onError(new MessagingError(MessagingErrorKind.DisConnected, "not connected"));
				}
				return;
			}
			socket.Send(Request(op, request, onResult, onError, MessagingErrorKind.Error));
		}

		/// <summary>The request's text; its answer goes to onResult, or as an error to onError.</summary>
		private string Request(string op, JObject request, Action<JToken> onResult, Action<MessagingError> onError, MessagingErrorKind otherwise)
		{
			request["id"] = ++lastId;
			request["op"] = op;
			pending[lastId] = answer =>
			{
				var code = (string)answer["error"];
				if (code == null)
				{
					onResult(answer["result"]);
				}
				else if (onError != null)
				{
					onError(new MessagingError(KindOf(code, otherwise), (string)answer["message"]));
				}
			};
			return request.ToString(Formatting.None);
		}

		private void OnMessage(WebSocket ws, JObject message)
		{
			MainThreadDispatcher.Post(() =>
			{
				Action<JObject> answer;
				var handler = TalkReceived;
				if (ws != socket)
				{
					return;
				}
				if (message["talk"] != null && handler != null)
				{
					handler(ToTalk(message["talk"]));
				}
				else if (message["id"] != null && pending.TryGetValue((int)message["id"], out answer))
				{
					pending.Remove((int)message["id"]);
					answer(message);
				}
			});
		}

		/// <summary>The connection is lost: the calls still waiting fail.</summary>
		private void OnClosed(WebSocket ws)
		{
			if (ws != socket)
			{
				return;
			}
			socket = null;
			userId = null;
			var waiting = pending.Values.ToList();
			pending.Clear();
			foreach (var answer in waiting)
			{
				answer(new JObject { { "error", "closed" }, { "message", "the connection is closed" } });
			}
		}

		private static MessagingErrorKind KindOf(string code, MessagingErrorKind otherwise)
		{
			switch (code)
			{
				case "invalid_app": return MessagingErrorKind.InvalidAppId;
				case "invalid_user": return MessagingErrorKind.InvalidUserId;
				case "invalid_channel": return MessagingErrorKind.InvalidChannelId;
				case "not_joined": return MessagingErrorKind.NotJoinChannel;
				case "oversize": return MessagingErrorKind.OversizeMessage;
				case "closed": return MessagingErrorKind.DisConnected;
				default: return otherwise;
			}
		}

		private static Channel ToChannel(JToken record)
		{
			var type = (string)record["Kind"] == "direct" ? ChannelType.ONE_TO_ONE : ChannelType.OPEN;
			return new Channel((string)record["Id"], type, record["UserIds"].ToObject<List<string>>(), (DateTime)record["LastTalkedTime"]);
		}

		private static Talk ToTalk(JToken record)
		{
			return new Talk((string)record["Id"], (string)record["ChannelId"], (string)record["UserId"], (string)record["Text"], (DateTime)record["CreatedAt"],
				(bool)record["IsSystem"], (bool)record["IsAutoPosting"], (string)record["AutoPostingPersonId"]);
		}
	}
}
