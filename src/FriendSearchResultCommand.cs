/*
 * Drives the search result screen through its view model. SetResultData puts a person and their
 * friend status into PersonData, and RequestFriendRequest asks the server to send that person a
 * friend request. On success a popup names the person, and only when its OK is pressed is the
 * result set to sending_invitation and every popup closed. Each server error listed in the call
 * opens its own message popup instead.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using Peldaria;

/// <summary>
/// The friend search result: shows the person found and sends them a friend request; after the
/// request and its OK the result shows the request as sent.
/// </summary>
public class FriendSearchResultCommand
{
    /// <summary>Messages of a friend request (also used by the Facebook friend rows).</summary>
    public class SendRequestMessage
    {
        /// <summary>
        /// These are dictionary keys, not text; Localizer or FacebookListUtil turns each one into
        /// the message shown.
        /// </summary>
        public static readonly string Success = DictionaryKeys.Friend.FinishOfferFriend;
        public static readonly string ErrorMySelfFriendFull = DictionaryKeys.Friend.ErrorOfferFriendNumPlayer;
        public static readonly string ErrorTargetFriendFull = DictionaryKeys.Friend.ErrorOfferFriendNumCom;
        public static readonly string ErrorTargetFriendRequestFull = DictionaryKeys.Friend.ErrorFriendOfferCountFull;
        public static readonly string ErrorAlreadyFriend = DictionaryKeys.Friend.ErrorOfferAlreadyFriend;
        public static readonly string ErrorAlreadySendRequest = DictionaryKeys.Friend.ErrorOfferAlreadySend;
    }

    private readonly FriendSearchResultViewModel viewModel;

    public FriendSearchResultCommand(FriendSearchResultViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    public void SetResultData(FriendSearchResultSceneController.FriendSearchResultSceneParam param)
    {
        this.viewModel.PersonData.Value = param;
    }

    public void RequestFriendRequest(OtherPerson person)
    {
        // The request body carries only the target's id, under to_person_id.
        var param = new Dictionary<string, object>() {
            { "to_person_id", person.id }
        };
        ApiRequest.Call<SendFriendRequestResponse>(param, response =>
        {
            // The success message is translated with the person's name as its argument.
            CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
                Localizer.Translate(SendRequestMessage.Success, person.name),
                new PopupButton(DictionaryKeys.Common.Ok, () =>
                {
                    // The status changes on the OK press rather than on the server's reply, so the
                    // sent state shows once that popup is dismissed with OK.
                    SetResultData(new FriendSearchResultSceneController.FriendSearchResultSceneParam(person, FriendStatus.sending_invitation));
                    CustomStackPopupManager.Instance.CloseAll();
                }));
        }, new Dictionary<ErrorCode, System.Action>() {
            { ErrorCode.MY_FRIEND_LIST_FULL, () => FacebookListUtil.OpenPopupMessage(SendRequestMessage.ErrorMySelfFriendFull) },
            { ErrorCode.TARGET_FRIEND_LIST_FULL, () => FacebookListUtil.OpenPopupMessage(SendRequestMessage.ErrorTargetFriendFull) },
            { ErrorCode.TARGET_FRIEND_REQUEST_LIST_FULL, () => FacebookListUtil.OpenPopupMessage(SendRequestMessage.ErrorTargetFriendRequestFull) },
            { ErrorCode.ALREADY_FRIENDS, () => FacebookListUtil.OpenPopupMessage(SendRequestMessage.ErrorAlreadyFriend) },
            { ErrorCode.FRIEND_REQUEST_ALREADY_SENT, () => FacebookListUtil.OpenPopupMessage(SendRequestMessage.ErrorAlreadySendRequest) },
        });
    }
}
