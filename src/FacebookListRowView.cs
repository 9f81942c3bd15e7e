/*
 * Shows one Facebook friend row: the leader character's thumbnail, the in-game name, the Facebook
 * name and a friend request button whose label and enabled state follow the friend status.
 * Initialize gives each row its own view model and command, binds the two display handlers, and
 * then fills the row through the command. Tapping the row opens the profile modal, and the button
 * asks for confirmation before sending the request through the command.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class FacebookListRowView : MonoBehaviour 
{
    [SerializeField]
    [ObjectLabel("キャラクタサムネイルの土台", typeof(GameObject))]
    private GameObject thumbnailContainer;

    [ObjectLabel("ゲーム内のユーザ名", typeof(UILabel))]
    [SerializeField]
    private UILabel personName;

    [ObjectLabel("Facebookでのユーザ名", typeof(UILabel))]
    [SerializeField]
    private UILabel facebookName;

    [ObjectLabel("友達申請ボタン", typeof(ButtonAction))]
    [SerializeField]
    private ButtonAction button;

    [SerializeField]
    [ObjectLabel("友達申請ボタンのローカライズラベル", typeof(LocalizeLabel))]
    private LocalizeLabel buttonLabel;

    /// <summary>
    /// Passed on to the profile scene so that it knows which screen opened it.
    /// </summary>
    private ProfileSceneController.WhereOpenedProfile whereOpen;
    private FacebookListRowViewModel viewModel;
    private FacebookListRowCommand command;
    private FacebookUser facebookUser;

    public void Initialize(FacebookUser facebookUser, ProfileSceneController.WhereOpenedProfile whereOpen = ProfileSceneController.WhereOpenedProfile.Default)
    {
        this.whereOpen = whereOpen;
        this.facebookUser = facebookUser;

        this.viewModel = new FacebookListRowViewModel();
        this.command = new FacebookListRowCommand(this.viewModel);

        // The handlers are bound before UpdateUserInfo is called so that the first values set by
        // the command reach them.
        this.viewModel.FacebookUser.Bind(OnUpdateFacebookUser);
        this.viewModel.FriendStatus.Bind(OnUpdateFriendStatus);

        this.command.UpdateUserInfo(facebookUser);
    }

    public void OnClickSelfRow()
    {
        // Opens the profile for the in-game person id of the row's user, not for the Facebook id.
        SceneManager.OpenModalScene(
            SceneName.Profile,
            ProfileSceneController.CreateParams(this.viewModel.FacebookUser.Value.Person.person_info.id, whereOpen));
    }

    public void OnClickActionButton()
    {
        // The confirmation popup puts the person's name into the message; No closes all popups,
        // while Yes sends the request and leaves closing to the result popup.
        CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
            Localizer.Translate(
                DictionaryKeys.Friend.ConfirmOfferFriend,
                this.viewModel.FacebookUser.Value.Person.person_info.name),
            new PopupButton(DictionaryKeys.Common.No, () =>
        {
            CustomStackPopupManager.Instance.CloseAll();
        }), new PopupButton(DictionaryKeys.Common.Yes, () =>
        {
            this.command.RequestFriendRequest(this.viewModel.FacebookUser.Value.Person);
        }));
    }

    private void OnUpdateFacebookUser(object sender, Jackpot.PropertyChangedEventArgs<FacebookUser> e)
    {
        var user = e.NewValue;
        // Builds a middle-size thumbnail of the person's leader in the container and turns off its
        // detail view.
        CharacterThumbnailController.Create(
            user.Person.person_info.leader,
            CharacterThumbnailController.ThumbnailType.Middle,
            this.thumbnailContainer).DisableShowDetail();

        this.personName.text = user.Person.person_info.name;
        this.facebookName.text = user.Name;
    }

    private void OnUpdateFriendStatus(object sender, Jackpot.PropertyChangedEventArgs<FriendStatus> e)
    {
        this.SetButtonStatus(e.NewValue);
    }

    /// <summary>
    /// Friends and users with a request already sent get a disabled button with a matching label;
    /// any other status shows the request label with the button enabled.
    /// </summary>
    private void SetButtonStatus(FriendStatus status)
    {
        switch (status)
        {
            case FriendStatus.friend:
                this.buttonLabel.Translate(DictionaryKeys.Friend.Friend_);
                this.button.Enabled = false;
                break;

            case FriendStatus.sending_invitation:
                this.buttonLabel.Translate(DictionaryKeys.Friend.AlreadyOfferFriend);
                this.button.Enabled = false;
                break;

            default:
                this.buttonLabel.Translate(DictionaryKeys.Friend.Offer);
                this.button.Enabled = true;
                break;
        }
    }
}
