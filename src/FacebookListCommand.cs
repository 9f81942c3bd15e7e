/*
 * Replaces the whole friend list in the view model with Edit, which is the only change kind
 * FacebookListView redraws for.
 */
using System.Collections.Generic;
using Peldaria;

public class FacebookListCommand
{
    private FacebookListViewModel viewModel;

    public FacebookListCommand(FacebookListViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    public void UpdateFriendList(List<FacebookUser> friendList)
    {
        this.viewModel.FriendList.Edit(friendList);
    }
}
