using System;
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public enum ChannelType
	{
		/// <summary>A channel open to every user who joins it (the world chat).</summary>
		OPEN,
		/// <summary>A channel of two users (direct chat).</summary>
		ONE_TO_ONE,
	}

	/// <summary>A chat user: the id is the game's person id, Info the game's own profile data.</summary>
	public class User
	{
		public User(string userId, string name, string info)
		{
			UserId = userId;
			Name = name;
			Info = info;
		}

		public string UserId { get; private set; }

		public string Name { get; private set; }

		public string Info { get; private set; }
	}

	public class Channel
	{
		public Channel(string id, ChannelType type, List<string> userIds, DateTime lastTalkedTime)
		{
			Id = id;
			Type = type;
			UserIds = userIds;
			LastTalkedTime = lastTalkedTime;
		}

		public string Id { get; private set; }

		public ChannelType Type { get; private set; }

		public List<string> UserIds { get; private set; }

		/// <summary>When the last talk was posted (UTC); DateTime.MinValue when none.</summary>
		public DateTime LastTalkedTime { get; private set; }
	}

	/// <summary>One message posted to a channel.</summary>
	public class Talk
	{
		public Talk(string id, string channelId, string userId, string message, DateTime createdAt, bool isSystem, bool isAutoPosting, string autoPostingPersonId)
		{
			Id = id;
			ChannelId = channelId;
			UserId = userId;
			Message = message;
			CreatedAt = createdAt;
			IsSystem = isSystem;
			IsAutoPosting = isAutoPosting;
			AutoPostingPersonId = autoPostingPersonId;
		}

		public string Id { get; private set; }

		public string ChannelId { get; private set; }

		public string UserId { get; private set; }

		public string Message { get; private set; }

		public DateTime CreatedAt { get; private set; }

		/// <summary>Posted by the service, not by a user.</summary>
		public bool IsSystem { get; private set; }

		/// <summary>A system talk posted for a person (an advert); AutoPostingPersonId is that person.</summary>
		public bool IsAutoPosting { get; private set; }

		public string AutoPostingPersonId { get; private set; }
	}

	public enum MessagingErrorKind
	{
		UnknownError,
		Error,
		LoginFailed,
		AuthenticationError,
		DisConnected,
		Maintenance,
		BanUser,
		InvalidAppId,
		InvalidUserId,
		InvalidChannelId,
		InvalidTalkId,
		InvalidRequestParameter,
		NotJoinChannel,
		ClosedChannel,
		ReadOnlyChannel,
		OversizeMessage,
		TalkFailed,
		MarkLastReadTalk,
		SendException,
	}

	public class MessagingError
	{
		public MessagingError(MessagingErrorKind kind, string message)
		{
			Kind = kind;
			Message = message;
		}

		public MessagingErrorKind Kind { get; private set; }

		public string Message { get; private set; }

		public override string ToString()
		{
			return "[MessagingError: " + Kind + ": " + Message + "]";
		}
	}
}
