/*
 * Popup that lets a player edit their own display name or comment. Initialize must run first. It
 * stores the mode, the command, the view model and the leader id. It also fills the title, the
 * prefilled text, the input type and the character-limit text, using 10 for names and 20 for
 * comments. The right button shows an error popup for empty input; otherwise it opens a confirm
 * popup whose OK hands the text to the command's name or comment update. The left button closes
 * only this popup.
 */
using System;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/* -- 仕様 --
    自分のプロフィール画面で編集ボタンをタップ
    変更できる項目ごとに入力欄と決定ボタンを持つポップアップを表示
        コメント編集時 : コメント(最大20字)
        プレイヤー名編集時:プレイヤー名(最大10字)

    入力欄に何も入力されていないなら
        エラーポップアップを表示

    入力欄に入力されているなら
        入力欄の内容で変更確認ポップアップを表示
*/

public class ProfileInputPopupView : MonoBehaviour
{   
    /// <summary>
    /// プロフィールのポップアップに表示するメッセージ
    /// </summary>
    private class ProfilePopupMessage
    {
        /// <summary> 「表示名」の変更ポップアップに表示するタイトル </summary>
        public static readonly string  TitleName = DictionaryKeys.Profile.PromptInputNewPlayerName;

        /// <summary> 「コメント」の変更ポップアップに表示するタイトル </summary>
        public static readonly string  TitleComment = DictionaryKeys.Profile.PromptInputNewComment;

        /// <summary> 「表示名」の入力が空だったときに表示するポップアップ文章 </summary>
        public static readonly string  ErrorNameDialog = DictionaryKeys.Profile.ErrorInputPlayerNameCharNum;

        /// <summary> 「コメント」の入力が空だったときに表示するポップアップ文章 </summary>
        public static readonly string  ErrorCommentDialog = DictionaryKeys.Profile.ErrorInputCommentCharNum;

        /// <summary> 変更ポップアップに表示する説明文                  </summary>
        public static readonly string  Dialog = DictionaryKeys.Profile.InputLimitCharCount;

        /// <summary> 変更ポップアップに表示するタイトルの文字数最大値  </summary>
        public static readonly int     NameMax = 10;

        /// <summary> 変更ポップアップに表示するコメントの文字数最大値  </summary>
        public static readonly int     CommentMax = 20;

        /// <summary> 変更確認ポップアップに表示する説明文              </summary>
        public static readonly string  CheckMessage = DictionaryKeys.Profile.ConfirmUpdate;

        /// <summary> OKボタン </summary>
        public static readonly string ButtonOk = DictionaryKeys.Common.Ok;

        /// <summary> キャンセルボタン </summary>
        public static readonly string ButtonNo = DictionaryKeys.Common.Cancel;
    }

    public enum ViewInfo
    {
        Name,       // 名前
        Comment     // コメント
    }

    [SerializeField]
    private LocalizeLabel titleLabel;

    [SerializeField]
    private LocalizeLabel dialogLabel;

    [SerializeField]
    private PwUIInput textBox;

    private ViewInfo viewInfo;
    private ProfileCommand command;
    private ProfileViewModel viewModel;
    private int leaderCharacterMasterId;

    /// <summary>
    /// leaderCharacterMasterId defaults to 0 and is read only when a name is submitted.
    /// </summary>
    public void Initialize(ViewInfo viewInfo, ProfileCommand command, ProfileViewModel viewModel, int leaderCharacterMasterId = 0)
    {
        this.viewInfo = viewInfo;
        this.command = command;
        this.viewModel = viewModel;
        this.leaderCharacterMasterId = leaderCharacterMasterId;

        switch (viewInfo)
        {
            case ViewInfo.Name:
                // 入力欄に元の名前を表示
                titleLabel.Translate(ProfilePopupMessage.TitleName);
                textBox.ValueType = PwUIInput.InputValueType.UserName;
                // Prefilled with the current name; submitting it unchanged makes the command close
                // the popups without an API call.
                textBox.Value = viewModel.PersonData.Value.Name;

                // 変更ポップアップの文字数制限を更新
                dialogLabel.Translate(ProfilePopupMessage.Dialog, ProfilePopupMessage.NameMax);

                break;

            case ViewInfo.Comment:
                // 入力欄に元のコメントを表示
                titleLabel.Translate(ProfilePopupMessage.TitleComment);
                textBox.ValueType = PwUIInput.InputValueType.Comment;
                // Prefilled with the current comment, with the same unchanged-input shortcut in
                // the command.
                textBox.Value = viewModel.PersonData.Value.Comment;

                // 変更ポップアップの文字数制限を更新
                dialogLabel.Translate(ProfilePopupMessage.Dialog, ProfilePopupMessage.CommentMax);
                break;
        }
    }

    // 左ボタンイベント
    public void LeftButtonClick()
    {
        // ボタンを押したら閉じる
        CustomStackPopupManager.Instance.Close();
    }

    // 右ボタンイベント
    public void RightButtonClick()
    {
        // Only an exactly empty string is rejected here; text made of spaces goes on to the
        // confirm popup.
        string inputText = textBox.Value;

        if (inputText == string.Empty)
        {
            // エラーポップアップオープン
            this.OpenErrorPopup();
        }
        else
        {
            // 名前・コメント変更確認ポップアップオープン
            var popup = CustomStackPopupManager.Instance.OpenCommonPopup();
            // Cancel closes only the confirm popup, returning to the input; OK dispatches on the
            // viewInfo stored by Initialize, and the command closes the whole stack afterwards.
            popup.Initialize(
                Localizer.Translate(ProfilePopupMessage.CheckMessage, inputText),
                new PopupButton(ProfilePopupMessage.ButtonNo, () => { CustomStackPopupManager.Instance.Close(); }),
                new PopupButton(ProfilePopupMessage.ButtonOk, () =>
                {
                    switch (viewInfo)
                    {
                        case ViewInfo.Name:
                            this.ModifyNameAction(inputText);
                        break;

                        case ViewInfo.Comment:
                            this.ModifyCommentAction(inputText);
                        break;

                        default:
                            UnityEngine.Debug.Log("Invalid ViewInfo.");
                        break;
                    }
                }));
        }
    }

    private void ModifyNameAction(string newName)
    {
        // Passes the leader id stored by Initialize so the command can decide whether to relabel
        // the party leader.
        command.RequestUpdatePersonName(newName, this.leaderCharacterMasterId);
    }

    private void ModifyCommentAction(string newComment)
    {
        command.RequestUpdatePersonComment(newComment);
    }

    // エラーポップアップを開く
    private void OpenErrorPopup()
    {
        string message;

        // Any mode other than Name gets the comment error text.
        if (this.viewInfo == ViewInfo.Name)
        {
            message = Localizer.Translate(ProfilePopupMessage.ErrorNameDialog);
        }
        else
        {
            message = Localizer.Translate(ProfilePopupMessage.ErrorCommentDialog);
        }

        // Ok closes only this error popup, leaving the input popup open so the text can be
        // corrected.
        var popup = CustomStackPopupManager.Instance.OpenCommonPopup();
        popup.Initialize(
            message,
            new PopupButton(ProfilePopupMessage.ButtonOk, () => { CustomStackPopupManager.Instance.Close(); }));
    }
}
