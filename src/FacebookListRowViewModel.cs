/*
 * Holds one row's bindable Facebook user and friend status, which FacebookListRowCommand sets and
 * FacebookListRowView shows.
 */
using Jackpot;
using Peldaria;

public class FacebookListRowViewModel
{
    public FacebookListRowViewModel()
    {
        this.FacebookUser = new BindableObject<FacebookUser>();
        this.FriendStatus = new BindableObject<FriendStatus>();
    }

    public BindableObject<FacebookUser> FacebookUser { get; private set; }
    public BindableObject<FriendStatus> FriendStatus { get; private set; }
}
