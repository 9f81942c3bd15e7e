using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Jackpot.Messaging;


/// <summary>
/// The game's connection to the chat service (Jackpot.Messaging): connects as the logged-in
/// person (server and app code from the login response, kept in ApplicationCache under the
/// ChatConfig keys), keeps the world channel, the direct channels and the users met so far, and
/// tells the chat screens when channels or users change.
/// </summary>
public class ChatManager
{
	private static ChatManager instance;

	public static ChatManager Instance
	{
		get {
			if (instance == null) {
				instance = new ChatManager();
			}
			return instance;
		}
	}

	private readonly MessagingClient client = new MessagingClient();
	private readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();
	private readonly Dictionary<string, User> users = new Dictionary<string, User>();
	private Channel worldChannel;

	private event Action<IEnumerable<Channel>> ChannelInfoUpdated;
	private event Action<IEnumerable<User>> UserInfoUpdated;
	private event Action Disconnected;

	public bool IsConnected { get { return client.IsConnected; } }

	/// <summary>Set when the service reported maintenance; cleared by the next successful connection.</summary>
	public bool IsMaintenance { get; private set; }

	/// <summary>Connects (if not connected) and reads the channels the person is in.</summary>
	public void Connect(Action onConnected, Action<MessagingError> onError = null)
	{
		string uri = ApplicationCache.Instance.Get<string>(ChatConfig.WebSocketUriKey);
		string appCode = ApplicationCache.Instance.Get<string>(ChatConfig.AppCodeCacheKey);
		string userId = Jalvezo.Common.User.Instance.PersonId.ToString();
		string name = Jalvezo.Common.User.Instance.PersonInfo != null ? Jalvezo.Common.User.Instance.PersonInfo.name : string.Empty;
		string info = Jalvezo.Common.User.Instance.PersonInfo != null ? MiniJSON.Json.Serialize(Jalvezo.Common.User.Instance.PersonInfo.Serialize()) : string.Empty;
		client.Connect(uri, appCode, userId, name, info, () => {
			IsMaintenance = false;
			SyncChannels(onConnected, onError);
		}, error => Fail(error, onError));
	}

	public void Disconnect()
	{
		client.Disconnect();
		channels.Clear();
		worldChannel = null;
		if (Disconnected != null) {
			Disconnected();
		}
	}

	/// <summary>The world channel the person is in, or null.</summary>
	public Channel GetWorldChatChannel()
	{
		return worldChannel;
	}

	/// <summary>Joins the world channel id (after the server accepted the change); it is the world channel at once,
	/// so the talks read next are the new room's, and the service's answer fills in its members.</summary>
	public void ChangeWorldChatChannel(string channelId)
	{
		string previous = worldChannel == null ? null : worldChannel.Id;
		worldChannel = new Channel(channelId, ChannelType.OPEN, new List<string>(), DateTime.MinValue);
		client.JoinWorldChannel(channelId, channel => {
			if (previous != null && previous != channel.Id) {
				channels.Remove(previous);
				client.LeaveWorldChannel(previous, null, null);
			}
			worldChannel = channel;
			channels[channel.Id] = channel;
			RaiseChannelInfoUpdated();
		}, null);
	}

	/// <summary>The channels the person is in, by id.</summary>
	public Dictionary<string, Channel> GetChannels()
	{
		return channels;
	}

	/// <summary>The users whose profiles have been fetched, by user id.</summary>
	public Dictionary<string, User> GetUsers()
	{
		return users;
	}

	/// <summary>Fetches the profiles of userIds and keeps them.</summary>
	public void RequestUserInfo(IEnumerable<string> userIds, Action<List<User>> onSuccess, Action<MessagingError> onError)
	{
		client.GetUsers(userIds, list => {
			foreach (var user in list) {
				users[user.UserId] = user;
			}
			if (UserInfoUpdated != null) {
				UserInfoUpdated(list);
			}
			if (onSuccess != null) {
				onSuccess(list);
			}
		}, error => Fail(error, onError));
	}

	public void Talk(string channelId, string message, Action<Talk> onTalked, Action<MessagingError> onError = null)
	{
		client.Talk(channelId, message, onTalked, error => Fail(error, onError));
	}

	/// <summary>Reads the channels again (direct chats opened by others); onMaintenance when the service is in maintenance.</summary>
	public void SyncDirectChatChannels(Action onSuccess, Action onMaintenance)
	{
		SyncChannels(onSuccess, error => {
			if (error.Kind == MessagingErrorKind.Maintenance && onMaintenance != null) {
				onMaintenance();
			}
		});
	}

	/// <summary>The game server reported chat maintenance: marks it and disconnects.</summary>
	public void OnMaintenanceFlagUpdate()
	{
		IsMaintenance = true;
		Disconnect();
	}

	public void AddReceiveUpdateChannelInfoEvent(Action<IEnumerable<Channel>> handler)
	{
		ChannelInfoUpdated += handler;
	}

	public void RemoveReceiveUpdateChannelInfoEvent(Action<IEnumerable<Channel>> handler)
	{
		ChannelInfoUpdated -= handler;
	}

	public void AddReceiveUpdateUserInfoEvent(Action<IEnumerable<User>> handler)
	{
		UserInfoUpdated += handler;
	}

	public void RemoveReceiveUpdateUserInfoEvent(Action<IEnumerable<User>> handler)
	{
		UserInfoUpdated -= handler;
	}

	/// <summary>The chat screens hear of each talk received (in any channel the person is in).</summary>
	public void AddReceiveTalkEvent(Action<Talk> handler)
	{
		client.TalkReceived += handler;
	}

	public void RemoveReceiveTalkEvent(Action<Talk> handler)
	{
		client.TalkReceived -= handler;
	}

	/// <summary>The chat screens hear when the connection is closed.</summary>
	public void AddReceiveDisconnectedEvent(Action handler)
	{
		Disconnected += handler;
	}

	public void RemoveReceiveDisconnectedEvent(Action handler)
	{
		Disconnected -= handler;
	}

	/// <summary>Opens (or finds) the direct channel with another user and keeps it.</summary>
	public void OpenDirectChannel(string otherUserId, Action<Channel> onOpened, Action<MessagingError> onError)
	{
		client.OpenDirectChannel(otherUserId, channel => {
			channels[channel.Id] = channel;
			RaiseChannelInfoUpdated();
			// The partner's and the person's own profiles (the speakers of its talks) are kept before the caller shows their names.
			RequestUserInfo(new[] { otherUserId, Jalvezo.Common.User.Instance.PersonId.ToString() }, list => {
				if (onOpened != null) {
					onOpened(channel);
				}
			}, onError);
		}, error => Fail(error, onError));
	}

	/// <summary>The last talks of a channel, at most max, oldest first.</summary>
	public void GetTalks(string channelId, int max, Action<List<Talk>> onTalks, Action<MessagingError> onError)
	{
		client.GetTalks(channelId, max, onTalks, error => Fail(error, onError));
	}

	private void SyncChannels(Action onSuccess, Action<MessagingError> onError)
	{
		client.GetChannels(list => {
			channels.Clear();
			foreach (var channel in list) {
				channels[channel.Id] = channel;
			}
			worldChannel = list.FirstOrDefault(channel => channel.Type == ChannelType.OPEN);
			RaiseChannelInfoUpdated();
			if (onSuccess != null) {
				onSuccess();
			}
		}, error => Fail(error, onError));
	}

	private void RaiseChannelInfoUpdated()
	{
		if (ChannelInfoUpdated != null) {
			ChannelInfoUpdated(channels.Values.ToList());
		}
	}

	private void Fail(MessagingError error, Action<MessagingError> onError)
	{
		if (error.Kind == MessagingErrorKind.Maintenance) {
			IsMaintenance = true;
		}
		if (onError != null) {
			onError(error);
		}
	}
}
