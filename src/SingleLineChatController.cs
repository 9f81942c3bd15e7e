using System.Linq;
using UnityEngine;

/// <summary>
/// One line of chat at the edge of a screen: the newest talk of the world channel; a tap opens the
/// chat screen with this line attached.
/// </summary>
public class SingleLineChatController : MonoBehaviour
{
    [SerializeField]
    private UILabel chatLabel;

    /// <summary>Reads the world channel's newest talk into the line.</summary>
    public void UpdateChatText()
    {
        var world = ChatManager.Instance.GetWorldChatChannel();
        if (world == null || !ChatManager.Instance.IsConnected)
        {
            this.chatLabel.text = string.Empty;
            return;
        }
        ChatManager.Instance.GetTalks(world.Id, 1, talks =>
        {
            var talk = talks.LastOrDefault();
            this.chatLabel.text = talk == null ? string.Empty : talk.Message;
        }, null);
    }

    public void OnClick()
    {
        ChatViewController.Open(null, this);
    }
}
