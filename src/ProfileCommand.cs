/*
 * Handles the profile screen's buttons and server calls, choosing actions from the view model's
 * Kind. On your own profile, the buttons open an input popup for the name or comment. On a
 * friend's profile, they confirm removing the friend or open a chat. On anyone else's profile, the
 * upper button confirms sending a friend request. The input popup calls back into
 * RequestUpdatePersonName or RequestUpdatePersonComment, which copy the changed value into
 * PersonData and the shared user state on success. A successful friend request or removal sets
 * isChangeData, which CloseScene reads to decide whether to invoke OnCloseModalAction before
 * closing the modal scene.
 */
using System;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// Profile画面の操作・表示管理クラス
/// </summary>
public class ProfileCommand
{
    /// <summary> 表示するのtext . </summary>
    private class Message
    {
        /// <summary> ok. </summary>
        public static readonly string ButtonOk = Jalvezo.Common.DictionaryKeys.Common.Ok;

        /// <summary> yes. </summary>
        public static readonly string ButtonYes = Jalvezo.Common.DictionaryKeys.Common.Yes;

        /// <summary> no. </summary>
        public static readonly string ButtonNo = Jalvezo.Common.DictionaryKeys.Common.No;

        /// <summary> フレンド拒否完了. </summary>
        public static readonly string Reject = Jalvezo.Common.DictionaryKeys.Friend.FinishCancelFriend;

        /// <summary> フレンド申請送信完了 . </summary>
        public static readonly string Request = Jalvezo.Common.DictionaryKeys.Friend.FinishOfferFriend;

        /// <summary> 確認アラート( フレンド申請).</summary>
        public static readonly string CheckRequest = Jalvezo.Common.DictionaryKeys.Friend.ConfirmOfferFriend;

        /// <summary> 確認アラート ( 拒否 ).</summary>
        public static readonly string CheckReject = Jalvezo.Common.DictionaryKeys.Friend.ConfirmCancelFriend;

        /// <summary> 申請できません( 自分のフレンド欄満杯 ).</summary>
        public static readonly string ErrorMySelfFriendFull = Jalvezo.Common.DictionaryKeys.Friend.ErrorOfferFriendNumPlayer; 

        /// <summary> 確認アラート( 相手側のフレンド欄が満杯 ). </summary>
        public static readonly string ErrorTargetFriendFull = Jalvezo.Common.DictionaryKeys.Friend.ErrorOfferFriendNumCom;

        /// <summary> 相手側のフレンド申請フォルダが満杯 . </summary>
        public static readonly string ErrorTargetFriendRequestFull = Jalvezo.Common.DictionaryKeys.Friend.ErrorFriendOfferCountFull;

        /// <summary> 既にフレンドです. </summary>
        public static readonly string ErrorAlreadyFriend = Jalvezo.Common.DictionaryKeys.Friend.ErrorOfferAlreadyFriend;

        /// <summary> 申請を送信済みです. </summary>
        public static readonly string ErrorAlreadySendRequest = Jalvezo.Common.DictionaryKeys.Friend.ErrorOfferAlreadySend;

        /// <summary> フレンドではありません. </summary>
        public static readonly string ErrorNotFriend = Jalvezo.Common.DictionaryKeys.Friend.ErrorNotFriend;
    }


    /// <summary> 対象Viewのモデル. </summary>
    private ProfileViewModel viewModel;

    /// <summary> 操作後のデータ変更有無 . </summary>
    private bool isChangeData;

    ///<summary> シーン要求. </summary>
    public Action OnCloseModalAction;

    // 表示する値
    /// <summary> プレイヤーキャラのマスタ ID.</summary>
    private int playerCharacterId;

    /// <summary> 入力ポップアッププレハブ . </summary>
    private static readonly string InputPopupPrefabPath =
        "Default/Prefabs/UI/Profile/InputPopUp";

    /// <summary> 処理終了フラグ. </summary>
    public bool IsClose { get; private set; }

    /// <summary>
    ///     初期化
    /// </summary>
    /// <param name="viewModel"></param>
    public ProfileCommand(ProfileViewModel viewModel)
    {
        this.viewModel = viewModel;
        this.isChangeData = false;
        this.IsClose = false;
        // Fixed at construction from the constant master; RequestUpdatePersonName uses it to find
        // the player's own character entry and to decide whether the leader name label must
        // change.
        this.playerCharacterId = ConstantManager.GetValue(ConstantMasterKeys.MainCharacterIdKey);
    }

    // 上のボタンが押された時の処理
    public void UpperButtonAction(int leaderCharacterMasterId)
    {
        // Captured once, so the Yes callbacks below act on the person shown when the button was
        // pressed, even if PersonData is replaced before Yes is tapped.
        var data = viewModel.PersonData.Value;

        // Kinds not listed here, such as OtherRequestSend, fall into default and only log, so
        // after a friend request succeeds the upper button does nothing.
        switch (this.viewModel.Kind.Value)
        {
            case ProfileView.ViewKind.Self:
                // The leader id travels through the input popup so that RequestUpdatePersonName
                // can tell whether the leader label shows the player's own character.
                CustomStackPopupManager.Instance.Open(
                    InputPopupPrefabPath,
                    (go) => { go.GetComponent<ProfileInputPopupView>()
                        .Initialize(ProfileInputPopupView.ViewInfo.Name, this, viewModel, leaderCharacterMasterId); },
                    (go) => { },
                    null
                    );
            break;

            case ProfileView.ViewKind.Friend:
                // No closes only the confirm popup; Yes starts the removal call for the captured
                // person, whose result popups close the whole stack.
                CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
                    Localizer.Translate(Message.CheckReject, data.Name),
                    new PopupButton(Message.ButtonNo, () => { CustomStackPopupManager.Instance.Close(); }),
                    new PopupButton(Message.ButtonYes, () => { this.RequestSendRejectRequest(data); }));
            break;

            case ProfileView.ViewKind.Other:
                // Same confirm pattern as the friend case, but Yes sends a friend request to the
                // captured person instead.
                CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
                    Localizer.Translate(Message.CheckRequest, data.Name),
                    new PopupButton(Message.ButtonNo, () => { CustomStackPopupManager.Instance.Close(); }),
                    new PopupButton(Message.ButtonYes, () => { this.RequestSendFriendRequest(data); }));
            break;

            default:
                UnityEngine.Debug.Log("Invalid ProfileView.ViewKind.");
            break;
        }
    }

    /// <summary>
    /// 下のボタンが押された時の処理.
    /// </summary>
    public void LowerButtonAction()
    {
        // Self edits the comment and passes 0 as the leader id, which the comment path never
        // reads; Friend opens chat keyed by the person's Id as a string; other kinds only log.
        switch (this.viewModel.Kind.Value)
        {
            case ProfileView.ViewKind.Self:
                CustomStackPopupManager.Instance.Open(
                    InputPopupPrefabPath,
                    (go) => { go.GetComponent<ProfileInputPopupView>().Initialize(ProfileInputPopupView.ViewInfo.Comment, this, viewModel, 0); },
                    (go) => { },
                    null
                    );
            break;

            case ProfileView.ViewKind.Friend:
                ChatViewController.Open(this.viewModel.PersonData.Value.Id.ToString(), null);
            break;

            default:
                UnityEngine.Debug.Log("Invalid ProfileView.ViewKind.");
            break;
        }
    }

    /// <summary>
    /// Replaces the whole PersonData value instead of editing fields of the current instance.
    /// </summary>
    public void UpdatePersonData(ProfileView.PersonProfileData person)
    {
        viewModel.PersonData.Value = person;
    }

    public void UpdateKindOfPerson(ProfileView.ViewKind status)
    {
        viewModel.Kind.Value = status;
    }

    /// <summary>
    /// Called from the input popup's confirm OK, so CloseAll removes both the confirm and input
    /// popups.
    /// </summary>
    public void RequestUpdatePersonName(string newName, int leaderCharacterMasterId)
    {
        // An unchanged name closes the popups without any API call, for example when the prefilled
        // name is submitted as is.
        if (this.viewModel.PersonData.Value.Name == newName)
        {
            CustomStackPopupManager.Instance.CloseAll();
            return;
        }

        // The name is sent together with a fixed title_m_id of 0.
        var request = new Dictionary<string, object>
        {
            { "name", newName },
            { "title_m_id", 0}
        };

        // On NG_WORD, a stackable notice opens and its close callback closes every popup; on
        // NOT_CHANGE_PLAYERNAME, the popups simply close.
        ApiRequest.Call<PersonUpdateProfileResponse>(request, (response) =>
        {
            // A new PersonProfileData is built from the current one with only Name changed and
            // assigned back, leaving the previous instance untouched.
            ProfileView.PersonProfileData personData = new ProfileView.PersonProfileData(viewModel.PersonData.Value);
            personData.Name = newName;
            viewModel.PersonData.Value = personData;

            // Mirrors the name into the shared user data, both the person info and the player's
            // own character entry found by playerCharacterId.
            Jalvezo.Common.User.Instance.PersonInfo.name = newName;
            var character = Jalvezo.Common.User.Instance.Characters.Find(c => c.master.id == playerCharacterId);
            character.master.Name = newName;

            // プレイヤーの Leader のキャラが更新前と同じだったら、ネームを変更する
            if (leaderCharacterMasterId == playerCharacterId)
            {
                // Example: if the leader id passed in equals playerCharacterId, the party view
                // label takes the new name; if another character leads, its label stays.
                ProfileSceneController.Instance.PartyView.ChangeLeaderName(newName);
            }
            // Refreshes the header, which may show the player name, before closing every popup.
            SceneManager.UpdateHeader();

            CustomStackPopupManager.Instance.CloseAll();
        }, new Dictionary<ErrorCode, Action>
        {
            {ErrorCode.NG_WORD, () => { NgWordErrorNotice.Open(NgWordErrorNotice.PopupType.Stackable, () => { CustomStackPopupManager.Instance.CloseAll(); }); }},
            {ErrorCode.NOT_CHANGE_PLAYERNAME, () => { CustomStackPopupManager.Instance.CloseAll(); }},
        }, false);
    }

    public void RequestUpdatePersonComment(string newComment)
    {
        // Same early exit as the name path: an unchanged comment closes the popups with no call.
        if (this.viewModel.PersonData.Value.Comment == newComment)
        {
            CustomStackPopupManager.Instance.CloseAll();
            return;
        }

        // 通信
        var request = new Dictionary<string, object>
        {
            { "comment", newComment },
        };

        ApiRequest.Call<PersonUpdateCommentResponse>(request, (response) =>
        {
            ProfileView.PersonProfileData personData = new ProfileView.PersonProfileData(viewModel.PersonData.Value);
            personData.Comment = newComment;
            viewModel.PersonData.Value = personData;

            // Only the person info comment is mirrored; no header or party view refresh is needed
            // for a comment.
            Jalvezo.Common.User.Instance.PersonInfo.comment = newComment;

            CustomStackPopupManager.Instance.CloseAll();
        }, new Dictionary<ErrorCode, Action>
        {
            {ErrorCode.NG_WORD, () => { NgWordErrorNotice.Open(NgWordErrorNotice.PopupType.Stackable, () => { CustomStackPopupManager.Instance.CloseAll(); }); }},
        }, false);
    }

    // 閉じるボタンがタップされたとき・ジャンプ終了時の処理
    public void CloseScene()
    {
        // isChangeData becomes true only after a friend request or removal succeeds, or when
        // removal reports NOT_FRIENDS.
        if (isChangeData)
        {
            OnCloseModalAction();
        }
        SceneManager.CloseModalScene();
        // Set after the modal close so callers polling IsClose see it only once closing has begun.
        IsClose = true;
    }

    // フレンド申請を送る処理
    private void RequestSendFriendRequest(ProfileView.PersonProfileData person)
    {
        var request = new Dictionary<string, object>
        {
            { "to_person_id", person.Id }
        };

        // Each known error code opens a translated message with an Ok button that closes every
        // popup; the Kind and isChangeData stay as they were.
        ApiRequest.Call<SendFriendRequestResponse>(request, (response) =>
        {
            this.isChangeData = true;
            // Switching Kind makes the upper button stop matching the Other case, so the same
            // request cannot be sent twice from this screen.
            this.viewModel.Kind.Value = ProfileView.ViewKind.OtherRequestSend;

            var finishFriendOfferMessage = Localizer.Translate(Message.Request, person.Name);
            var popup = CustomStackPopupManager.Instance.OpenCommonPopup();
            popup.Initialize(
                finishFriendOfferMessage,
                new PopupButton(Message.ButtonOk, () => { CustomStackPopupManager.Instance.CloseAll(); }));
        },
        new Dictionary<ErrorCode, Action>
        {
            { ErrorCode.MY_FRIEND_LIST_FULL,          () => { this.OpenPopupMessage(Message.ErrorMySelfFriendFull); }},
            { ErrorCode.TARGET_FRIEND_LIST_FULL,      () => { this.OpenPopupMessage(Message.ErrorTargetFriendFull); }},
            { ErrorCode.TARGET_FRIEND_REQUEST_LIST_FULL, () => { this.OpenPopupMessage(Message.ErrorTargetFriendRequestFull); }},
            { ErrorCode.ALREADY_FRIENDS,              () => { this.OpenPopupMessage(Message.ErrorAlreadyFriend); }},
            { ErrorCode.FRIEND_REQUEST_ALREADY_SENT,  () => { this.OpenPopupMessage(Message.ErrorAlreadySendRequest); }},
        },
        false);
    }

    // フレンド申請を拒否する処理
    private void RequestSendRejectRequest(ProfileView.PersonProfileData person)
    {
        var request = new Dictionary<string, object>
        {
            { "target_friend_id", person.Id }
        };

        // The Ok button and onPushEnd both run CloseAll followed by CloseScene, so the screen
        // closes after a removal either way.
        ApiRequest.Call<RemoveFriendResponse>(request, (response) =>
        {
            this.isChangeData = true;
            // Kind becomes Other, and isChangeData is already set, so CloseScene will invoke
            // OnCloseModalAction.
            this.UpdateKindOfPerson(ProfileView.ViewKind.Other);

            var cancelFriendOfferMessage = Localizer.Translate(Message.Reject, person.Name);
            var popup = CustomStackPopupManager.Instance.OpenCommonPopup(onPushEnd: () =>
            {
                CustomStackPopupManager.Instance.CloseAll();
                this.CloseScene();
            });
            popup.Initialize(
                cancelFriendOfferMessage,
                new PopupButton(Message.ButtonOk, () =>
                {
                    CustomStackPopupManager.Instance.CloseAll();
                    this.CloseScene();
                }));
        },
        new Dictionary<ErrorCode, Action>
        {
            { ErrorCode.NOT_FRIENDS,          () => { this.RemoveFriendError(person.Name); }},
        },
        false);
    }

    /// <summary>
    /// Also sets isChangeData, so after a NOT_FRIENDS error, closing still notifies through
    /// OnCloseModalAction just as a successful removal does.
    /// </summary>
    private void RemoveFriendError(string name)
    {
        this.isChangeData = true;
        var popup = CustomStackPopupManager.Instance.OpenCommonPopup();
        var notFriendMessage = Localizer.Translate(Message.ErrorNotFriend, name);
        popup.Initialize(
            notFriendMessage,
            new PopupButton(Message.ButtonOk, () => {
                CustomStackPopupManager.Instance.CloseAll();
                this.CloseScene();
                }));
    }

    // エラーポップアップを開く
    private void OpenPopupMessage(string key)
    {
        // Translates the key with no name argument, unlike the success messages that insert the
        // person's name.
        var popup = CustomStackPopupManager.Instance.OpenCommonPopup();
        popup.Initialize(
            Localizer.Translate(key),
            new PopupButton(Message.ButtonOk, () => { CustomStackPopupManager.Instance.CloseAll(); }));
    }
}
