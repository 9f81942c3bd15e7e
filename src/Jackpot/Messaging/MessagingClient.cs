using System;
using System.Collections.Generic;
using System.Linq;
using ChatService;

namespace Jackpot.Messaging
{
	/// <summary>
	/// A connection to the chat service for one user: channels (the world chat, direct chats),
	/// talks and the users' profiles. Each call answers through its callbacks; TalkReceived
	/// tells of talks posted to the user's channels.
	/// </summary>
	public class MessagingClient
	{
		private ChatSession session;

		public bool IsConnected
		{
			get { return session != null && session.IsOpen; }
		}

		public string UserId
		{
			get { return session == null ? null : session.UserId; }
		}

		public event Action<Talk> TalkReceived;

		/// <param name="uri">the service's address (from the login reply)</param>
		/// <param name="appCode">the game's code at the service (from the login reply)</param>
		/// <param name="info">the game's own profile data for other users</param>
		public void Connect(string uri, string appCode, string userId, string name, string info, Action onConnected, Action<MessagingError> onError)
		{
			Disconnect();
			Run(() =>
			{
				session = ChatServer.Instance.Connect(uri, appCode, userId, name, info);
				session.TalkReceived += OnTalk;
				if (onConnected != null)
				{
					onConnected();
				}
			}, onError, MessagingErrorKind.LoginFailed);
		}

		public void Disconnect()
		{
			if (session != null)
			{
				session.TalkReceived -= OnTalk;
				session.Close();
				session = null;
			}
		}

		public void JoinWorldChannel(string channelId, Action<Channel> onJoined, Action<MessagingError> onError)
		{
			Call(s => onJoined(ToChannel(s.JoinWorld(channelId))), onError);
		}

		public void LeaveWorldChannel(string channelId, Action onLeft, Action<MessagingError> onError)
		{
			Call(s =>
			{
				s.LeaveWorld(channelId);
				if (onLeft != null)
				{
					onLeft();
				}
			}, onError);
		}

		public void OpenDirectChannel(string otherUserId, Action<Channel> onOpened, Action<MessagingError> onError)
		{
			Call(s => onOpened(ToChannel(s.OpenDirect(otherUserId))), onError);
		}

		public void GetChannels(Action<List<Channel>> onChannels, Action<MessagingError> onError)
		{
			Call(s => onChannels(s.GetChannels().Select(ToChannel).ToList()), onError);
		}

		public void Talk(string channelId, string message, Action<Talk> onTalked, Action<MessagingError> onError)
		{
			Call(s =>
			{
				var talk = ToTalk(s.Post(channelId, message));
				if (onTalked != null)
				{
					onTalked(talk);
				}
			}, onError);
		}

		/// <summary>The latest talks of a channel, oldest first, at most max.</summary>
		public void GetTalks(string channelId, int max, Action<List<Talk>> onTalks, Action<MessagingError> onError)
		{
			Call(s => onTalks(s.GetTalks(channelId, max).Select(ToTalk).ToList()), onError);
		}

		/// <summary>The profiles of the users the service knows among userIds.</summary>
		public void GetUsers(IEnumerable<string> userIds, Action<List<User>> onUsers, Action<MessagingError> onError)
		{
			Call(s => onUsers(s.GetUsers(userIds).Select(u => new User(u.UserId, u.Name, u.Info)).ToList()), onError);
		}

		private void Call(Action<ChatSession> action, Action<MessagingError> onError)
		{
			if (!IsConnected)
			{
				if (onError != null)
				{
					onError(new MessagingError(MessagingErrorKind.DisConnected, "not connected"));
				}
				return;
			}
			Run(() => action(session), onError, MessagingErrorKind.Error);
		}

		private static void Run(Action action, Action<MessagingError> onError, MessagingErrorKind otherwise)
		{
			MessagingError error;
			try
			{
				action();
				return;
			}
			catch (ChatServiceException e)
			{
				error = new MessagingError(KindOf(e.Code, otherwise), e.Message);
			}
			if (onError != null)
			{
				onError(error);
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

		private void OnTalk(ChatTalkRecord record)
		{
			var handler = TalkReceived;
			if (handler != null)
			{
				handler(ToTalk(record));
			}
		}

		private static Channel ToChannel(ChatChannelRecord record)
		{
			var type = record.Kind == "direct" ? ChannelType.ONE_TO_ONE : ChannelType.OPEN;
			return new Channel(record.Id, type, new List<string>(record.UserIds), record.LastTalkedTime);
		}

		private static Talk ToTalk(ChatTalkRecord record)
		{
			return new Talk(record.Id, record.ChannelId, record.UserId, record.Text, record.CreatedAt, record.IsSystem, record.IsAutoPosting, record.AutoPostingPersonId);
		}
	}
}
