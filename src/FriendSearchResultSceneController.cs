/*
 * Shows a friend search result as a single row. The scene controller takes the found person and
 * friend status from the scene-load parameter through the application cache. It passes them to a
 * command built over a view model, and the view is bound to that view model's PersonData. The row
 * shows the first party character's thumbnail, the name, the level and the last login, and has a
 * request button whose label and enabled state follow the friend status. After a modal closes, the
 * controller rebuilds the data from the latest profile response.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

public class FriendSearchResultRowView : MonoBehaviour
{
	[SerializeField]
	private ButtonAction button;
	[SerializeField]
	private LocalizeLabel buttonLabel;
	[SerializeField]
	private GameObject thumbnailContainer = null;
	[SerializeField]
	private UILabel personNameLabel;
	[SerializeField]
	private UILabel personLevel;
	[SerializeField]
	private UILabel lastLoginLabel;
	private ProfileSceneController.WhereOpenedProfile whereOpen;
	public OtherPerson Person { get; protected set; }

	/// <summary>
	/// Can be called again on the same row to refresh it; the profile is always opened as coming
	/// from a friend search.
	/// </summary>
	public void Initialize( FriendSearchResultSceneController.FriendSearchResultSceneParam param )
	{
		Person = param.Person;
		whereOpen = ProfileSceneController.WhereOpenedProfile.FriendSearch;
		SetUpRowData();
		SetButtonStatus( param.Status );
	}
	
	protected void SetUpRowData()
	{
		// Assumes the person's party has at least one character.
		CharacterThumbnailController.Create(Person.party.characters[0], CharacterThumbnailController.ThumbnailType.Middle, thumbnailContainer, true, 1).DisableShowDetail();
		personNameLabel.text = Person.name;
		personLevel.text = Person.level.ToString();
		lastLoginLabel.text = DateUtil.ToElapsedTimeFormat(Person.last_login_at);
	}

	public void OnClickSelfRow()
	{
		// The profile opens as a modal, and closing it triggers OnResumeModal in the scene
		// controller.
		var profileParam = ProfileSceneController.CreateParams(Person.id, whereOpen);
		SceneManager.OpenModalScene(SceneName.Profile, profileParam);
	}
	
	/// <summary>
	/// ボタンの状態をセット
	/// </summary>
	/// <param name="status">フレンドの状態</param>
	private void SetButtonStatus( FriendStatus status )
	{
		// An existing friend or a pending invitation disables the button, and any other status
		// offers a request.
		switch (status)
		{
			case FriendStatus.friend:
				buttonLabel.Translate(DictionaryKeys.Friend.Friend_);
				button.Enabled = false;
				break;
			case FriendStatus.sending_invitation:
				buttonLabel.Translate(DictionaryKeys.Friend.AlreadyOfferFriend);
				button.Enabled = false;
				break;
			default:
				buttonLabel.Translate(DictionaryKeys.Friend.Offer);
				button.Enabled = true;
				break;
		}
	}

	public void OnClickActionButton()
	{
		CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
			Localizer.Translate( DictionaryKeys.Friend.ConfirmOfferFriend, Person.name ), 
			new PopupButton(DictionaryKeys.Common.No, () => {
				CustomStackPopupManager.Instance.CloseAll();
			}),
			new PopupButton(DictionaryKeys.Common.Yes, () => {
				// Goes through the static Instance that the scene controller sets in OnAwake.
				FriendSearchResultSceneController.Instance.command.RequestFriendRequest( Person );
			})
		);
	}
}


public class FriendSearchResultSceneController : BaseSceneController {
	private static readonly string FriendSearchResultCacheKey = typeof(FriendSearchResultSceneParam).ToString();
	/// <summary>
	/// Set on awake so that rows can reach the command.
	/// </summary>
	public static FriendSearchResultSceneController Instance;
	public FriendSearchResultViewModel viewModel;
	public FriendSearchResultCommand command;
	[SerializeField]
	private ListSlideController listSlideController;
	[SerializeField]
	private FriendSearchResultView view;
	public static void SceneLoadEvent( BaseParams args )
	{
		// A valid parameter is cached for OnStart; an invalid one is logged and the load is
		// cancelled.
		var param = args as FriendSearchResultSceneParam;
		if ( null != param )
		{
			Jackpot.ApplicationCache.Instance.Set( FriendSearchResultCacheKey, param );
			SceneManager.IsReadyLoad = true;
		} else
		{
			UnityEngine.Debug.LogError( "FriendSearchResultSceneParam :invalid args" );
			SceneManager.IsReadyLoad = true;
			SceneManager.IsReadyFadeIn = true;
			SceneManager.LoadCancel();
		}
	}
	protected override void OnAwake()
	{
		IsShowHeader = true;
		IsShowFooter = true;

		Instance = this;
	}

	protected override void OnStart()
	{
		viewModel = new global::FriendSearchResultViewModel();
		command = new FriendSearchResultCommand( viewModel );
		// Binding comes before SetResultData so that the view is already subscribed when the first
		// result is set.
		viewModel.PersonData.Bind( view.OnUpdatePersonData );
		var startData = Jackpot.ApplicationCache.Instance.Get<FriendSearchResultSceneParam>( FriendSearchResultCacheKey );
		command.SetResultData( startData );
		SceneManager.IsReadyFadeIn = true;
		listSlideController.AttachToChildWithDelay();
		listSlideController.StartTransition();
	}

	protected override void OnResumeModal()
	{
		// Rebuilds the parameter from the latest profile response, so the row shows a friend
		// status that changed in the profile modal.
		var person = ApiResponseHelper.GetResponseInstance<PersonGetProfileResponse>();
		var param = new FriendSearchResultSceneParam( person.person, person.friend_status );
		command.SetResultData( param );
		SceneManager.IsReadyFadeIn = true;
		listSlideController.AttachToChildWithDelay();
		listSlideController.StartTransition();
	}

	protected override void OnEscape()
	{
		// The back key behaves like the back button.
		view.OnClickBackButton();
	}
	public class FriendSearchResultSceneParam : BaseParams {
		public FriendSearchResultSceneParam( OtherPerson person, FriendStatus status )
		{
			this.Person = person;
			this.Status = status;
		}
		public OtherPerson Person{ get; private set; }
		public FriendStatus Status{ get; private set; }
	}
}
