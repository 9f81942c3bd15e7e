using Jackpot;
using Peldaria;

/// <summary>
/// The friend list screen's state: the friends (oldest first) and their count.
/// </summary>
public class FriendListViewModel
{
    public FriendListViewModel()
    {
        this.FriendList = new BindableList<FriendWithPersonInfo>();
        this.FriendCount = new BindableObject<int>();
    }

    public BindableList<FriendWithPersonInfo> FriendList { get; private set; }

    public BindableObject<int> FriendCount { get; private set; }
}
