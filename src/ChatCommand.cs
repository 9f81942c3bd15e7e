using System;
using System.Collections.Generic;
using Jackpot.Messaging;
using Peldaria;

/// <summary>
/// The chat screen's actions over ChatManager and the game server: the world channel (its talks,
/// a change of room), the direct conversations, sending a talk, and the talks and disconnection the
/// chat service reports, all kept in the view model.
/// </summary>
public class ChatCommand
{
    /// <summary>Marks a talk that shares a multiplayer room (MultiRoomCommand's "{0}##{1}").</summary>
    private const string InviteMark = "##";

    private readonly ChatViewModel viewModel;

    public ChatCommand(ChatViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    public void UpdateConnectState(ChatConnectState state)
    {
        this.viewModel.State.Value = state;
    }

    /// <summary>Shows the world channel: joins the server's room first if none is joined, then reads
    /// its last talks; onChannel gets the room's id.</summary>
    public void OpenWorldChat(Action<string> onChannel)
    {
        var channel = ChatManager.Instance.GetWorldChatChannel();
        if (channel != null)
        {
            this.LoadWorldTalks(channel.Id, onChannel);
            return;
        }
        ApiRequest.Call<ChatInitializeResponse>(null, response =>
        {
            var id = new ChatInitializeResponse(response).world_channel_id;
            ChatManager.Instance.ChangeWorldChatChannel(id);
            this.LoadWorldTalks(id, onChannel);
        });
    }

    /// <summary>Asks the server to move the player to the world room channelId; onSuccess gets the room
    /// the server gave.</summary>
    public void RequestChangeWorldChannel(string channelId, Action<string> onSuccess, Dictionary<ErrorCode, Action> onError)
    {
        var param = new Dictionary<string, object> { { "world_channel_id", channelId } };
        ApiRequest.Call<ChatEnterResponse>(param, response =>
        {
            this.viewModel.WorldTalks.Clear();
            this.viewModel.InviteTalks.Clear();
            onSuccess(new ChatEnterResponse(response).world_channel_id);
        }, onError);
    }

    /// <summary>Opens the direct conversation with userId and reads its talks.</summary>
    public void StartDirectChat(string userId, Action<Channel> onOpened)
    {
        var param = new Dictionary<string, object> { { "target_person_id", userId } };
        ApiRequest.Call<ChatFixDirectChatResponse>(param, response =>
        {
            ChatManager.Instance.OpenDirectChannel(userId, channel =>
            {
                this.viewModel.CurrentDirectChannelId = channel.Id;
                ChatManager.Instance.GetTalks(channel.Id, ChatConfig.MaxTalkListNum, talks =>
                {
                    this.viewModel.DirectTalks.Edit(talks);
                    if (onOpened != null)
                    {
                        onOpened(channel);
                    }
                }, ChatErrorHandler.OnFailed);
            }, ChatErrorHandler.OnFailed);
        });
    }

    public void EndDirectChat()
    {
        this.viewModel.CurrentDirectChannelId = null;
        this.viewModel.DirectTalks.Clear();
    }

    /// <summary>Sends message to the channel; the talk sent is listed like a received one.</summary>
    public void SendTalk(string channelId, string message, Action onSent)
    {
        ChatManager.Instance.Talk(channelId, message, talk =>
        {
            this.OnReceiveTalk(talk);
            if (onSent != null)
            {
                onSent();
            }
        }, ChatErrorHandler.OnFailed);
    }

    public void AddReceiveTalksEvent()
    {
        ChatManager.Instance.AddReceiveTalkEvent(this.OnReceiveTalk);
    }

    public void RemoveReceiveTalksEvent()
    {
        ChatManager.Instance.RemoveReceiveTalkEvent(this.OnReceiveTalk);
    }

    public void AddReceiveDisconnectedEvent()
    {
        ChatManager.Instance.AddReceiveDisconnectedEvent(this.OnDisconnected);
    }

    public void RemoveReceiveDisconnectedEvent()
    {
        ChatManager.Instance.RemoveReceiveDisconnectedEvent(this.OnDisconnected);
    }

    private void LoadWorldTalks(string channelId, Action<string> onChannel)
    {
        ChatManager.Instance.GetTalks(channelId, ChatConfig.MaxTalkListNum, talks =>
        {
            foreach (var talk in talks)
            {
                this.OnReceiveTalk(talk);
            }
            if (onChannel != null)
            {
                onChannel(channelId);
            }
        }, ChatErrorHandler.OnFailed);
    }

    /// <summary>Puts a talk in the list of its channel, once.</summary>
    private void OnReceiveTalk(Talk talk)
    {
        var world = ChatManager.Instance.GetWorldChatChannel();
        if (world != null && talk.ChannelId == world.Id)
        {
            if (this.viewModel.WorldTalks.FindIndex(t => t.Id == talk.Id) >= 0)
            {
                return;
            }
            this.viewModel.WorldTalks.Add(talk);
            if (talk.Message != null && talk.Message.Contains(InviteMark))
            {
                this.viewModel.InviteTalks.Add(talk);
            }
        }
        else if (talk.ChannelId == this.viewModel.CurrentDirectChannelId)
        {
            if (this.viewModel.DirectTalks.FindIndex(t => t.Id == talk.Id) < 0)
            {
                this.viewModel.DirectTalks.Add(talk);
            }
        }
    }

    private void OnDisconnected()
    {
        this.UpdateConnectState(ChatConnectState.Disconnected);
    }
}
