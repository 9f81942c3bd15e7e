using Jackpot;
using Jackpot.Messaging;

/// <summary>
/// The chat screen's state: the connection, the world channel's talks, the room invitations among
/// them, and the open direct conversation (its channel and talks).
/// </summary>
public class ChatViewModel
{
    public ChatViewModel()
    {
        this.State = new BindableObject<ChatConnectState>(ChatConnectState.Disconnected);
        this.WorldTalks = new BindableList<Talk>();
        this.InviteTalks = new BindableList<Talk>();
        this.DirectTalks = new BindableList<Talk>();
    }

    public BindableObject<ChatConnectState> State { get; private set; }

    public BindableList<Talk> WorldTalks { get; private set; }

    /// <summary>World talks that share a multiplayer room (the message ends with ## and the room code).</summary>
    public BindableList<Talk> InviteTalks { get; private set; }

    public BindableList<Talk> DirectTalks { get; private set; }

    /// <summary>The channel of the open direct conversation, or null.</summary>
    public string CurrentDirectChannelId { get; set; }
}
