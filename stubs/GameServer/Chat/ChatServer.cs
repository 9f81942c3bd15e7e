// Stand-in for the hosted chat service the game connects to over WebSocket (the service behind
// Jackpot.Messaging), the chat part of the game's server stand-in: a WebSocket at /chat per user,
// speaking JSON text messages. A request {"id", "op", ...} ("connect" first) is answered with
// {"id", "result"} or {"id", "error", "message"}; each talk is sent on as {"talk"} to the other
// connected users of its channel. Users, channels and talks are held in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace ChatService
{
	public class ChatUserRecord
	{
		public string UserId;
		public string Name;
		public string Info;
	}

	public class ChatChannelRecord
	{
		public string Id;
		/// <summary>"world" (open to all) or "direct" (two users).</summary>
		public string Kind;
		public List<string> UserIds = new List<string>();
		public DateTime LastTalkedTime;
	}

	public class ChatTalkRecord
	{
		public string Id;
		public string ChannelId;
		public string UserId;
		public string Text;
		public DateTime CreatedAt;
		public bool IsSystem;
		public bool IsAutoPosting;
		public string AutoPostingPersonId;
	}

	/// <summary>Why the service refused a call.</summary>
	public class ChatServiceException : Exception
	{
		public ChatServiceException(string code, string message) : base(message)
		{
			Code = code;
		}

		/// <summary>"invalid_app", "invalid_user", "invalid_channel", "not_joined", "oversize", "closed".</summary>
		public string Code { get; private set; }
	}

	public class ChatServer
	{
		public const int MaxTalkLength = 200;

		private static readonly ChatServer instance = new ChatServer();

		private readonly object gate = new object();
		private readonly Dictionary<string, ChatUserRecord> users = new Dictionary<string, ChatUserRecord>();
		private readonly Dictionary<string, ChatChannelRecord> channels = new Dictionary<string, ChatChannelRecord>();
		private readonly List<ChatTalkRecord> talks = new List<ChatTalkRecord>();
		private readonly List<ChatSession> sessions = new List<ChatSession>();
		private int talkCount;

		private static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

		public static ChatServer Instance { get { return instance; } }

		/// <summary>Takes the request when it opens the chat's WebSocket (served on a task of its own); false otherwise.</summary>
		public static bool TryHandle(HttpListenerContext ctx)
		{
			if (ctx.Request.Url.AbsolutePath != "/chat" || !ctx.Request.IsWebSocketRequest)
			{
				return false;
			}
			Task.Run(() => Serve(ctx));
			return true;
		}

		private static async Task Serve(HttpListenerContext ctx)
		{
			WebSocket socket = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
			ChatSession session = null;
			var sendLock = new SemaphoreSlim(1, 1);
			Action<string> send = async text =>
			{
				await sendLock.WaitAsync();
				try { await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None); }
				catch (Exception) { }
				finally { sendLock.Release(); }
			};
			var buffer = new byte[16 * 1024];
			try
			{
				while (socket.State == WebSocketState.Open)
				{
					var message = new MemoryStream();
					WebSocketReceiveResult result;
					do
					{
						result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
						message.Write(buffer, 0, result.Count);
					} while (!result.EndOfMessage);
					if (result.MessageType == WebSocketMessageType.Close)
					{
						await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
						break;
					}
					using (var doc = JsonDocument.Parse(message.ToArray()))
					{
						var request = doc.RootElement;
						var answer = new Dictionary<string, object> { { "id", request.GetProperty("id").GetInt32() } };
						try
						{
							answer["result"] = Answer(request, ref session, send);
						}
						catch (ChatServiceException e)
						{
							answer["error"] = e.Code;
							answer["message"] = e.Message;
						}
						lock (instance.gate)
						{
							send(JsonSerializer.Serialize(answer, json));
						}
					}
				}
			}
			catch (Exception)
			{
			}
			if (session != null)
			{
				session.Close();
			}
		}

		private static object Answer(JsonElement request, ref ChatSession session, Action<string> send)
		{
			Func<string, string> arg = key => request.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
			string op = arg("op");
			if (op == "connect")
			{
				session = instance.Connect(arg("app_code"), arg("user_id"), arg("name"), arg("info"));
				session.TalkReceived += talk => send(JsonSerializer.Serialize(new Dictionary<string, object> { { "talk", talk } }, json));
				return null;
			}
			if (session == null)
			{
				throw new ChatServiceException("closed", "not connected");
			}
			switch (op)
			{
				case "join_world": return session.JoinWorld(arg("channel_id"));
				case "leave_world": session.LeaveWorld(arg("channel_id")); return null;
				case "open_direct": return session.OpenDirect(arg("user_id"));
				case "channels": return session.GetChannels();
				case "talk": return session.Post(arg("channel_id"), arg("message"));
				case "talks": return session.GetTalks(arg("channel_id"), request.GetProperty("max").GetInt32());
				case "users": return session.GetUsers(request.GetProperty("user_ids").EnumerateArray().Select(u => u.GetString()).ToList());
			}
			throw new ChatServiceException("invalid_request", "no operation " + op);
		}

		/// <summary>
		/// Opens a session for a user of an app (any non-empty app code is accepted).
		/// </summary>
		public ChatSession Connect(string appCode, string userId, string name, string info)
		{
			if (string.IsNullOrEmpty(appCode))
			{
				throw new ChatServiceException("invalid_app", "no app code");
			}
			if (string.IsNullOrEmpty(userId))
			{
				throw new ChatServiceException("invalid_user", "no user id");
			}
			lock (gate)
			{
				users[userId] = new ChatUserRecord { UserId = userId, Name = name ?? string.Empty, Info = info ?? string.Empty };
				var session = new ChatSession(this, userId);
				sessions.Add(session);
				return session;
			}
		}

		/// <summary>The game's server telling the service a person's new name (its profile changed).</summary>
		public void Rename(string userId, string name)
		{
			lock (gate)
			{
				ChatUserRecord user;
				if (users.TryGetValue(userId, out user))
				{
					user.Name = name;
				}
			}
		}

		internal void Close(ChatSession session)
		{
			lock (gate)
			{
				sessions.Remove(session);
			}
		}

		internal ChatChannelRecord JoinWorld(string userId, string channelId)
		{
			if (string.IsNullOrEmpty(channelId))
			{
				throw new ChatServiceException("invalid_channel", "no channel id");
			}
			lock (gate)
			{
				ChatChannelRecord channel;
				if (!channels.TryGetValue(channelId, out channel))
				{
					channel = new ChatChannelRecord { Id = channelId, Kind = "world" };
					channels[channelId] = channel;
				}
				if (channel.Kind != "world")
				{
					throw new ChatServiceException("invalid_channel", "not a world channel: " + channelId);
				}
				if (!channel.UserIds.Contains(userId))
				{
					channel.UserIds.Add(userId);
				}
				return channel;
			}
		}

		internal void LeaveWorld(string userId, string channelId)
		{
			lock (gate)
			{
				ChatChannelRecord channel;
				if (channels.TryGetValue(channelId, out channel) && channel.Kind == "world")
				{
					channel.UserIds.Remove(userId);
				}
			}
		}

		internal ChatChannelRecord OpenDirect(string userId, string otherUserId)
		{
			if (string.IsNullOrEmpty(otherUserId) || otherUserId == userId)
			{
				throw new ChatServiceException("invalid_user", "no other user");
			}
			lock (gate)
			{
				var pair = new[] { userId, otherUserId }.OrderBy(u => u, StringComparer.Ordinal).ToArray();
				string id = "direct:" + pair[0] + ":" + pair[1];
				ChatChannelRecord channel;
				if (!channels.TryGetValue(id, out channel))
				{
					channel = new ChatChannelRecord { Id = id, Kind = "direct", UserIds = pair.ToList() };
					channels[id] = channel;
				}
				return channel;
			}
		}

		internal List<ChatChannelRecord> ChannelsOf(string userId)
		{
			lock (gate)
			{
				return channels.Values.Where(c => c.UserIds.Contains(userId)).ToList();
			}
		}

		internal ChatTalkRecord Post(string userId, string channelId, string text)
		{
			List<ChatSession> receivers;
			ChatTalkRecord talk;
			lock (gate)
			{
				ChatChannelRecord channel;
				if (!channels.TryGetValue(channelId ?? string.Empty, out channel))
				{
					throw new ChatServiceException("invalid_channel", "no channel " + channelId);
				}
				if (!channel.UserIds.Contains(userId))
				{
					throw new ChatServiceException("not_joined", "not in channel " + channelId);
				}
				if (text == null || text.Length > MaxTalkLength)
				{
					throw new ChatServiceException("oversize", "talk too long");
				}
				talkCount++;
				talk = new ChatTalkRecord
				{
					Id = talkCount.ToString(),
					ChannelId = channelId,
					UserId = userId,
					Text = text,
					CreatedAt = DateTime.UtcNow,
				};
				talks.Add(talk);
				channel.LastTalkedTime = talk.CreatedAt;
				receivers = sessions.Where(s => s.UserId != userId && channel.UserIds.Contains(s.UserId)).ToList();
			}
			foreach (var session in receivers)
			{
				session.Receive(talk);
			}
			return talk;
		}

		internal List<ChatTalkRecord> TalksOf(string channelId, int max)
		{
			lock (gate)
			{
				var list = talks.Where(t => t.ChannelId == channelId).ToList();
				return list.Skip(Math.Max(0, list.Count - max)).ToList();
			}
		}

		internal List<ChatUserRecord> UsersOf(IEnumerable<string> userIds)
		{
			lock (gate)
			{
				var result = new List<ChatUserRecord>();
				foreach (var id in userIds)
				{
					ChatUserRecord user;
					if (id != null && users.TryGetValue(id, out user))
					{
						result.Add(user);
					}
				}
				return result;
			}
		}
	}

	/// <summary>One user's connection to the service.</summary>
	public class ChatSession
	{
		private readonly ChatServer server;
		private bool closed;

		internal ChatSession(ChatServer server, string userId)
		{
			this.server = server;
			UserId = userId;
		}

		public string UserId { get; private set; }

		public bool IsOpen { get { return !closed; } }

		/// <summary>Talks that others post to the session's channels, as they are posted.</summary>
		public event Action<ChatTalkRecord> TalkReceived;

		public ChatChannelRecord JoinWorld(string channelId) { Check(); return server.JoinWorld(UserId, channelId); }

		public void LeaveWorld(string channelId) { Check(); server.LeaveWorld(UserId, channelId); }

		public ChatChannelRecord OpenDirect(string otherUserId) { Check(); return server.OpenDirect(UserId, otherUserId); }

		public List<ChatChannelRecord> GetChannels() { Check(); return server.ChannelsOf(UserId); }

		public ChatTalkRecord Post(string channelId, string text) { Check(); return server.Post(UserId, channelId, text); }

		public List<ChatTalkRecord> GetTalks(string channelId, int max) { Check(); return server.TalksOf(channelId, max); }

		public List<ChatUserRecord> GetUsers(IEnumerable<string> userIds) { Check(); return server.UsersOf(userIds); }

		public void Close()
		{
			if (!closed)
			{
				closed = true;
				server.Close(this);
			}
		}

		internal void Receive(ChatTalkRecord talk)
		{
			var handler = TalkReceived;
			if (!closed && handler != null)
			{
				handler(talk);
			}
		}

		private void Check()
		{
			if (closed)
			{
				throw new ChatServiceException("closed", "the session is closed");
			}
		}
	}
}
