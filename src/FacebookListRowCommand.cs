/*
 * Fills and updates the state of one Facebook friend row and sends friend requests for it.
 * UpdateUserInfo sets the user and then that user's friend status, and the row view is bound to
 * both values. RequestFriendRequest calls the API with the target person id and shows a result
 * popup; on success, confirming the popup sets the status to sending_invitation, which disables
 * the row's button. Each known error code opens a matching message popup.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using Jackpot;

public class FacebookListRowCommand
{
    private FacebookListRowViewModel viewModel;

    public FacebookListRowCommand(FacebookListRowViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    public void UpdateUserInfo(FacebookUser facebookUser)
    {
        this.viewModel.FacebookUser.Value = facebookUser;
        // The status is taken from the person data so the row's button matches the current
        // friendship state as soon as the row is filled.
        this.viewModel.FriendStatus.Value = facebookUser.Person.friend_status;
    }

    public void UpdateFriendStatus(FriendStatus friendStatus)
    {
        this.viewModel.FriendStatus.Value = friendStatus;
    }

    public void RequestFriendRequest(FacebookPerson person)
    {
        var param = new Dictionary<string, object>() { 
            { "to_person_id", person.person_info.id } 
        };

        // The lambda passed as the second argument handles a successful response; the dictionary
        // after it maps error codes to the popup shown for each.
        ApiRequest.Call<SendFriendRequestResponse>(param, (Dictionary<string, object> response) =>
        {
            CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
                Localizer.Translate(FriendSearchResultCommand.SendRequestMessage.Success, person.person_info.name), 
                new PopupButton(DictionaryKeys.Common.Ok, () =>
            {
                // Updates the status only when OK is pressed, after which the whole popup stack is
                // closed, including the confirmation popup opened by the row view.
                this.UpdateFriendStatus(FriendStatus.sending_invitation);
                CustomStackPopupManager.Instance.CloseAll();
            }));
        }, new Dictionary<ErrorCode, System.Action>() { 
            { ErrorCode.MY_FRIEND_LIST_FULL, () => FacebookListUtil.OpenPopupMessage(FriendSearchResultCommand.SendRequestMessage.ErrorMySelfFriendFull) },
            { ErrorCode.TARGET_FRIEND_LIST_FULL, () => FacebookListUtil.OpenPopupMessage(FriendSearchResultCommand.SendRequestMessage.ErrorTargetFriendFull) },
            { ErrorCode.TARGET_FRIEND_REQUEST_LIST_FULL, () => FacebookListUtil.OpenPopupMessage(FriendSearchResultCommand.SendRequestMessage.ErrorTargetFriendRequestFull) },
            { ErrorCode.ALREADY_FRIENDS, () => FacebookListUtil.OpenPopupMessage(FriendSearchResultCommand.SendRequestMessage.ErrorAlreadyFriend) },
            { ErrorCode.FRIEND_REQUEST_ALREADY_SENT, () => FacebookListUtil.OpenPopupMessage(FriendSearchResultCommand.SendRequestMessage.ErrorAlreadySendRequest) },
        });
    }
}
