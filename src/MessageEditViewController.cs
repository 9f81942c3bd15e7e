using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// The popup where a chat message is written: Send posts it to the channel it was opened for and
/// closes; an empty message or a popup without a channel sends nothing.
/// </summary>
public class MessageEditViewController : MonoBehaviour
{
    [SerializeField]
    private PwUIInput input;

    private string channelId;

    private ChatCommand command;

    public void Init(string channelId, ChatCommand command)
    {
        this.channelId = channelId;
        this.command = command;
    }

    public void OnClickSend()
    {
        var message = this.input.Value;
        if (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(this.channelId))
        {
            return;
        }
        this.command.SendTalk(this.channelId, message, () => CustomStackPopupManager.Instance.Close());
    }

    public void OnClickCancel()
    {
        CustomStackPopupManager.Instance.Close();
    }
}
