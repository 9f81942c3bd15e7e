/*
 * Holds the bindable list of matched Facebook friends, which FacebookListCommand replaces and
 * FacebookListView redraws.
 */
using Jackpot;
using Peldaria;


public class FacebookListViewModel
{
    public FacebookListViewModel()
    {
        this.FriendList = new BindableList<FacebookUser>();
    }

    public BindableList<FacebookUser> FriendList { get; private set; }
}
