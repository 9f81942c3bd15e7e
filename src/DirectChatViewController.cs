/*
 * Shows a one-to-one conversation. Init wires the view model's direct talks into the talk list.
 * StartDirectChat asks the command to open a channel with a user and, once it answers, marks the
 * conversation open and shows the partner's name. OnBackButtonClick undoes both and refreshes the
 * single-line chat.
 */
using System.Linq;
using Jackpot;
using Jackpot.Messaging;
using UnityEngine;

/// <summary>
/// The direct chat tab: a conversation with one user (opened from their profile or the list), its
/// talks, and the back button that leaves it.
/// </summary>
public class DirectChatViewController : MonoBehaviour
{
    [SerializeField]
    private TalkListViewController talkListView;

    [SerializeField]
    private UILabel partnerNameLabel;

    /// <summary>
    /// Set by Init; StartDirectChat and OnBackButtonClick both use it, so Init must run before
    /// either.
    /// </summary>
    private ChatCommand command;

    private SingleLineChatController singleLineChat;

    /// <summary>Whether a conversation is open.</summary>
    public bool IsTalking { get; private set; }

    public void Init(ChatViewModel viewModel, ChatCommand command, SingleLineChatController singleLineChat)
    {
        this.command = command;
        this.singleLineChat = singleLineChat;
        viewModel.DirectTalks.Bind(this.OnDirectTalksChanged);
        this.talkListView.Init();
        this.talkListView.InitDirectNoTalkLabel();
    }

    public void StartDirectChat(string userId)
    {
        // IsTalking and the name change only inside the callback, so until the command answers the
        // tab still reads as not talking.
        this.command.StartDirectChat(userId, channel =>
        {
            this.IsTalking = true;
            User user;
            // A user missing from ChatManager's users leaves the label empty.
            this.partnerNameLabel.text = ChatManager.Instance.GetUsers().TryGetValue(userId, out user) ? user.Name : string.Empty;
        });
    }

    public void OnBackButtonClick()
    {
        this.IsTalking = false;
        this.partnerNameLabel.text = string.Empty;
        this.command.EndDirectChat();
        // Init may be given no single-line chat; it is refreshed only when one was given.
        if (this.singleLineChat != null)
        {
            this.singleLineChat.UpdateChatText();
        }
    }

    private void OnDirectTalksChanged(object sender, ListChangedEventArgs<Talk> e)
    {
        var talks = sender as BindableList<Talk>;
        // An Add appends only the talks at the added indexes; any other kind clears the list and
        // adds every talk again.
        if (e.Kind == ListChangedEventKind.Add)
        {
            this.talkListView.Add(e.Indexes.Select(i => talks[i]).ToList());
            return;
        }
        this.talkListView.Clear();
        this.talkListView.Add(talks.ToList());
    }
}
