/*
 * Shows a popup where the player enters a name and sends it to the server as a profile update.
 * Open loads the popup prefab through CustomPopup and hands the new instance the callback to run
 * after a successful rename. OnExecuteCreateAccount checks the input and then either goes straight
 * to the success path, shows an empty-input message, or calls the API with the error handlers that
 * Start registers. Each error handler closes this popup and reopens a fresh one from its message's
 * close callback, so the same callback is carried into every new instance.
 */
using System;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// 名前入力ポップアップコントローラー
/// </summary>
public class NameInputPopupController : MonoBehaviour
{
    /// <summary>
    /// プレハブのパス
    /// </summary>
    private static readonly string PrefabPath = "Default/Prefabs/Common/NameInputPopup";

    /// <summary>
    /// 名前入力用コンポーネント
    /// </summary>
    [SerializeField]
    [ObjectLabel("入力用コンポーネント", typeof(PwUIInput))]
    private PwUIInput input = null;

    /// <summary>
    /// Set by Open and handed on each time the popup is reopened after an error; OnUpdateProfile
    /// passes it to the success message.
    /// </summary>
    private Action updateNameEvent;

    /// <summary>
    /// Maps server error codes to their handlers. It is filled in Start, so it stays null until
    /// Start has run.
    /// </summary>
    private Dictionary<ErrorCode, Action> onError = null;

    public static void Open(Action updateNameEvent)
    {
        CustomPopup.Open(
            NameInputPopupController.PrefabPath,
            obj =>
            {
                // The callback is stored on the component of the instantiated prefab, so each
                // reopened popup gets its own copy.
                NameInputPopupController nameInputPopup = obj.GetComponent<NameInputPopupController>();
                nameInputPopup.updateNameEvent = updateNameEvent;
            },
            null,
            null,
            () =>
            {
            }
        );
    }

    /// <summary>
    /// アカウント登録実行
    /// </summary>
    public void OnExecuteCreateAccount()
    {
        // 名前に変更がないなら
        string com_name = User.Instance.PersonInfo.name;
        // When the stored name already equals the input, no request is sent and the success path
        // runs with a null response, which OnUpdateProfile does not read.
        if (com_name == this.input.value)
        {
            this.OnUpdateProfile(null);
            return;
        }

        // 空の入力だったなら
        if (string.IsNullOrEmpty(this.input.Value))
        {
            // エラー表示
            CommonPopup.Instance.Open(
                Localizer.Translate(DictionaryKeys.Tutorial.NameInputNoneInput),
                () => {
                    // The message's button reopens a fresh name popup and then closes the message.
                    // The current popup has already been closed at the line after the message
                    // opens.
                    Open(updateNameEvent);
                    CommonPopup.Instance.Close();
                });
            CustomPopup.Close();
            return;
        }

        var properties = new Dictionary<string, object>
        {
            { "name", this.input.Value },
        };

        // The request sends only the new name. A matching entry in onError is called for a known
        // error code, and OnUpdateProfile is called on success.
        ApiRequest.Call<PersonUpdateProfileResponse>(properties, this.OnUpdateProfile, this.onError, false);
    }

    /// <summary>
    /// サインアップレスポンス
    /// </summary>
    /// <param name="response">プロパティ群</param>
    private void OnUpdateProfile(Dictionary<string, object> response)
    {
        // Closes the name popup, shows the success message, copies the input into the locally held
        // profile name and records the SetName tutorial step.
        CustomPopup.Close();

        // おめてー
        CommonPopup.Instance.Open(
            Localizer.Translate(DictionaryKeys.Tutorial.NameInputSetName),
            null,
            this.updateNameEvent);
        // On the unchanged-name path this writes back the same name, so the local profile stays in
        // step with the server in both cases.
        User.Instance.PersonInfo.name = this.input.Value;
        AccountTutorialUtil.SaveStatus(
            AccountTutorialUtil.TutorialState.SetName
        );
    }

    /// <summary>
    /// Each of the three error handlers shows its own message and closes this popup; the message's
    /// close callback then opens a new name popup with the same callback.
    /// </summary>
    private void OnNotChangeError()
    {
        CommonPopup.Instance.Open(
            Localizer.Translate(DictionaryKeys.Tutorial.NameInputNoneUpdateError),
            null,
            () =>
            {
                Open(updateNameEvent);
            });
        CustomPopup.Close();
    }
    private void OnNgWordError()
    {
        NgWordErrorNotice.Open(
            NgWordErrorNotice.PopupType.Common,
            () =>
            {
                Open(updateNameEvent);
            },
            "COMMON_NGWORD_ERROR_MESSAGE");
        CustomPopup.Close();
    }
    private void OnInvalidLengthError()
    {
        CommonPopup.Instance.Open(
            Localizer.Translate(DictionaryKeys.Tutorial.NameInputLengthError),
            null,
            () =>
            {
                Open(updateNameEvent);
            });
        CustomPopup.Close();
    }
    void Start()
    {
        // Registered in Start rather than in a field initializer because the handlers are instance
        // methods of this component.
        this.onError = new Dictionary<ErrorCode, Action>
        {
            { ErrorCode.NOT_CHANGE_PLAYERNAME, this.OnNotChangeError },
            { ErrorCode.NG_WORD, this.OnNgWordError },
            { ErrorCode.INVALID_PLAYERNAME_LENGTH, this.OnInvalidLengthError },
        };
    }
}
