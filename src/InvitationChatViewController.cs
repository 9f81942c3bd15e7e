using System.Linq;
using Jackpot;
using Jackpot.Messaging;
using UnityEngine;

/// <summary>
/// The invitations tab of the chat: the world talks that share a multiplayer room, the newest
/// ChatConfig.MaxInviteListNum of them.
/// </summary>
public class InvitationChatViewController : MonoBehaviour
{
    [SerializeField]
    private TalkListViewController talkListView;

    public TalkListViewController TalkView
    {
        get { return this.talkListView; }
    }

    public void Init(ChatViewModel viewModel, ChatCommand command)
    {
        viewModel.InviteTalks.Bind(this.OnInviteTalksChanged);
        this.talkListView.Init();
        this.talkListView.InitWorldNoTalkLabel();
    }

    private void OnInviteTalksChanged(object sender, ListChangedEventArgs<Talk> e)
    {
        var talks = sender as BindableList<Talk>;
        if (e.Kind == ListChangedEventKind.Add)
        {
            this.talkListView.Add(e.Indexes.Select(i => talks[i]).ToList());
        }
        else if (talks.Count == 0)
        {
            this.talkListView.Clear();
        }
        // Only the newest invitations stay listed.
        while (this.talkListView.Table.transform.childCount > ChatConfig.MaxInviteListNum)
        {
            DestroyImmediate(this.talkListView.Table.transform.GetChild(0).gameObject);
        }
    }
}
