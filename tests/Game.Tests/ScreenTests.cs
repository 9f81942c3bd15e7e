using System.Collections.Generic;
using Peldaria;
using Xunit;

namespace Game.Tests
{
    /// <summary>The out-of-quest screens' jobs, through their commands and view models.</summary>
    public class ScreenTests
    {
        [Fact]
        public void TheFriendListKeepsItsFriendsOldestFirstAndCountsThem()
        {
            var viewModel = new FriendListViewModel();
            var command = new FriendListCommand(viewModel);
            int counted = -1;
            viewModel.FriendCount.Bind((sender, e) => counted = e.NewValue);

            command.UpdateFriendListData(new List<FriendWithPersonInfo> {
                new FriendWithPersonInfo(new SimplePerson { id = 2 }, 200, false),
                new FriendWithPersonInfo(new SimplePerson { id = 1 }, 100, true),
            });

            Assert.Equal(2, counted);
            Assert.Equal(1, viewModel.FriendList[0].person.id);
            Assert.Equal(2, viewModel.FriendList[1].person.id);
        }
    }
}
