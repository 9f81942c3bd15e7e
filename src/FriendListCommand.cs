/*
 * Runs the friend list's server actions and keeps FriendListViewModel in step with their results.
 * Removing a friend edits the local list, a single cheer-point send flags one entry in place, and
 * the batch send replaces the whole list with the server's copy. Both list rewrites go through
 * UpdateFriendListData, which sorts by created_at and resets the count.
 */
using Peldaria;
using Jalvezo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

public class FriendListCommand
{
    /// <summary>
    /// These are dictionary keys, not final text; they are passed through Localizer.Translate
    /// before display.
    /// </summary>
    public class FriendListMessage
    {
        public static readonly string Send = DictionaryKeys.Friend.FinishCheer;
        public static readonly string Reject = DictionaryKeys.Friend.FinishCancelFriend;
        public static readonly string FinishBatchCheer = DictionaryKeys.Friend.FinishBatchCheer;
        public static readonly string ErrorInvalidId = DictionaryKeys.Friend.ErrorCheerInvalidId;
        public static readonly string ErrorAlreadySent = DictionaryKeys.Friend.ErrorCheerAlreadySend;
        public static readonly string ErrorOverSendLimit = DictionaryKeys.Friend.ErrorCheerOverLimitSend;
    }

    private FriendListViewModel viewModel;

    public FriendListCommand(FriendListViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    public void RequestRemoveFriend(SimplePerson person)
    {
        var param = new Dictionary<string, object>
        {
            { "target_friend_id", person.id }
        };
        ApiRequest.Call<RemoveFriendResponse>(param, response =>
        {
            var friendList = viewModel.FriendList.AsList();
            // Drops every entry with the removed person's id. The result is then re-sorted and the
            // count recomputed through UpdateFriendListData.
            friendList.RemoveAll(f => f.person.id == person.id);
            UpdateFriendListData(friendList);

            // Both the OK button and the popup's third callback call CloseAll, closing the whole
            // popup stack rather than just this popup. No error handlers are passed for this
            // request.
            CustomStackPopupManager.Instance.OpenCommonPopup(null, null, () =>
            {
                CustomStackPopupManager.Instance.CloseAll();
            }).Initialize(Localizer.Translate(FriendListMessage.Reject, person.name), new PopupButton(DictionaryKeys.Common.Ok, () =>
            {
                CustomStackPopupManager.Instance.CloseAll();
            }));
        });
    }

    public void RequestSendCp(SimplePerson person)
    {
        var param = new Dictionary<string, object>
        {
            { "target_friend_id", person.id }
        };
        ApiRequest.Call<SendCPToFriendResponse>(param, response =>
        {
            Toast.Open(Localizer.Translate(FriendListMessage.Send, person.name));
            // Finds the friend by person id, then updates only the entries equal to the one found,
            // setting is_cp_sent_daily without fetching the list again.
            var index = viewModel.FriendList.AsList().FindIndex(i =>
            {
                return i.person.id == person.id;
            });

            viewModel.FriendList.Update(i => i == viewModel.FriendList[index], (item) =>
            {
                item.is_cp_sent_daily = true;
            });
        },
        new Dictionary<ErrorCode, Action>
        {
            { ErrorCode.INVALID_FRIEND_ID, () => { OpenPopupMessage(FriendListMessage.ErrorInvalidId); } },
            { ErrorCode.ALREADY_SENT_CP_TODAY, () => { OpenPopupMessage(FriendListMessage.ErrorAlreadySent); } },
            { ErrorCode.OVER_SENDING_CP_LIMIT, () => { OpenPopupMessage(FriendListMessage.ErrorOverSendLimit); } }
        });
    }

    public void RequestBatchSendCp()
    {
        // The server's friend_list replaces local data, so every sent flag comes from the
        // response.
        Action<Dictionary<string, object>> responseAction = response =>
        {
            var model = new SendCPAllFriendsResponse(response);
            this.UpdateFriendListData(model.friend_list);
            Toast.Open(Localizer.Translate(FriendListMessage.FinishBatchCheer));
        };

        var errorActions = new Dictionary<ErrorCode, Action>();
        errorActions.Add(ErrorCode.OVER_SENDING_CP_LIMIT, () => { OpenPopupMessage(FriendListMessage.ErrorOverSendLimit); });
        // Sends no parameters; only OVER_SENDING_CP_LIMIT has a custom popup.
        ApiRequest.Call<SendCPAllFriendsResponse>(null, responseAction, errorActions);
    }

    private void OpenPopupMessage(string key)
    {
        CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
                    Localizer.Translate(key),
                    new PopupButton(DictionaryKeys.Common.Ok, () => CustomStackPopupManager.Instance.Close()));
    }

    public void UpdateFriendListData(List<FriendWithPersonInfo> list)
    {
        // OrderBy puts the oldest created_at first and keeps input order for ties. It is deferred,
        // so the sort runs when Edit enumerates it; OrderBy itself throws at once on a null list.
        var sortedList = list.OrderBy(p => p.created_at);
        viewModel.FriendList.Edit(sortedList);
        // Uses the unsorted list's size, which equals the sorted sequence's length.
        viewModel.FriendCount.Value = list.Count;
    }
}
