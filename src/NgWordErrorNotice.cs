/*
 * Shows the localized NG word error message in one of five popup styles and passes the caller's
 * close callback into it. Open translates the key first (by default
 * "COMMON_NGWORD_ERROR_MESSAGE"). The switch then picks one private helper for each PopupType
 * value. Every helper puts the callback where its popup runs it on close, or on the button press
 * for the stack popup. A value outside the enum matches no case, so nothing is shown and the
 * callback never runs.
 */
using UnityEngine;
using Jackpot;
using Peldaria;
using Jalvezo.Common;

public static class NgWordErrorNotice
{
    public enum PopupType
    {
        Common, // 共通アラートポップアップ
        Toast, // トーストポップアップ
        Stackable, // 共通アラートスタックポップアップ
        StackableToast,// トーストスタックポップアップ
        System, // システムポップアップ
    }

    public static void Open(PopupType type, System.Action closeEvent, string key = "COMMON_NGWORD_ERROR_MESSAGE")
    {
        string message = Localizer.Translate(key);
        switch (type)
        {
            case PopupType.Common:
                NgWordErrorNotice.OpenCommonPopup(closeEvent, message);
                break;
            case PopupType.Toast:
                NgWordErrorNotice.OpenToast(closeEvent, message);
                break;
            case PopupType.Stackable:
                NgWordErrorNotice.OpenStackablePopup(closeEvent, message);
                break;
            case PopupType.StackableToast:
                NgWordErrorNotice.OpenStackableToast(closeEvent, message);
                break;
            case PopupType.System:
                NgWordErrorNotice.OpenSystemPopup(closeEvent, message);
                break;
        }
    }

    private static void OpenCommonPopup(System.Action closeEvent, string message)
    {
        CommonPopup.Instance.Open(
            message,
            null,
            closeEvent,
            null);
    }
    private static void OpenToast(System.Action closeEvent, string message)
    {
        Toast.Open(message, closeEvent, true);
    }
    private static void OpenStackablePopup(System.Action closeEvent, string message)
    {
        // The stack popup gets a single button labelled with the common close text, and that
        // button runs closeEvent.
        var popup = CustomStackPopupManager.Instance.OpenCommonPopup();
        popup.Initialize(message,
            new PopupButton(
                DictionaryKeys.Common.Close,
                closeEvent));
    }
    private static void OpenStackableToast(System.Action closeEvent, string message)
    {
        var popup = CustomStackPopupManager.Instance.OpenCommonToast(
                _ =>
                {
                    // The toast's own callback argument is discarded. closeEvent is invoked
                    // directly here, so this style needs a non-null callback.
                    closeEvent();
                });
        popup.Initialize(message);
    }
    private static void OpenSystemPopup(System.Action closeEvent, string message)
    {
        SystemPopup.Instance.Open(
            message,
            null,
            closeEvent,
            null);
    }
}
