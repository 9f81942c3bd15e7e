/// <summary>
/// The chat screen's connection to the chat server.
/// </summary>
public enum ChatConnectState
{
    Disconnected,
    Connecting,
    Connected,
}
