/*
 * Maps a MessagingError to a user-facing reaction by its Kind: an NG-word popup for a failed talk,
 * or a localized system popup for maintenance, a banned user, a missing channel or a
 * disconnection. The remaining listed kinds disconnect the chat and then show the common error
 * with the kind's integer value. SendException, and any kind not listed, produce nothing.
 */
using Jackpot.Messaging;
using Peldaria;

public static class ChatErrorHandler
{
    public static void OnFailed(MessagingError error)
    {
        switch (error.Kind)
        {
            case MessagingErrorKind.TalkFailed:
                // The NG-word notice opens as a stackable popup, so its close action goes through
                // the stack popup manager rather than SystemPopup.
                NgWordErrorNotice.Open(NgWordErrorNotice.PopupType.Stackable, () =>
                {
                    CustomStackPopupManager.Instance.Close();
                }, "COMMON_NGWORD_ERROR_MESSAGE");
                break;
            case MessagingErrorKind.Maintenance:
                ShowErrorMessage(Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.ErrorMaintenance));
                break;
            case MessagingErrorKind.BanUser:
                ShowErrorMessage(Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.ErrorBanUser));
                break;
            case MessagingErrorKind.NotJoinChannel:
                ShowErrorMessage(Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.ErrorNoRoom));
                break;
            case MessagingErrorKind.DisConnected:
                // A disconnect caused by maintenance gets the maintenance text; any other
                // disconnect shows the common error with the kind's numeric value, without calling
                // Disconnect again.
                if (ChatManager.Instance.IsMaintenance)
                    ShowErrorMessage(Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.ErrorMaintenance));
                else
                    ShowErrorMessage(Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.ErrorCommon, (int)error.Kind));
                break;
            case MessagingErrorKind.UnknownError:
            case MessagingErrorKind.LoginFailed:
            case MessagingErrorKind.MarkLastReadTalk:
            case MessagingErrorKind.Error:
            case MessagingErrorKind.InvalidRequestParameter:
            case MessagingErrorKind.InvalidAppId:
            case MessagingErrorKind.InvalidChannelId:
            case MessagingErrorKind.ClosedChannel:
            case MessagingErrorKind.ReadOnlyChannel:
            case MessagingErrorKind.InvalidUserId:
            case MessagingErrorKind.AuthenticationError:
            case MessagingErrorKind.InvalidTalkId:
            case MessagingErrorKind.OversizeMessage:
                // These kinds all end the connection first, so the user sees the error with chat
                // already disconnected.
                Disconnect(error.Kind);
                break;
            case MessagingErrorKind.SendException:
                // 送信失敗時には表示しない
                break;
        }
    }

    private static void ShowErrorMessage(string message)
    {
        // Each message gets a single OK action that only closes the system popup.
        SystemPopup.Instance.Open(
            message,
            () =>
            {
                SystemPopup.Instance.Close();
            });
    }

    private static void Disconnect(MessagingErrorKind errorKind)
    {
        ChatManager.Instance.Disconnect();
        ShowErrorMessage(Localizer.Translate(Jalvezo.Common.DictionaryKeys.Chat.ErrorCommon, (int)errorKind));
    }
}
