/*
 * Runs the profile modal in two stages that share state through the application cache and a static
 * user reference. The static SceneLoadEvent runs first: it decides whether the profile is the
 * local user's, fetches another person's profile from the API when it is not, caches a
 * ProfileParam and starts downloading the leader character's model, which sets
 * SceneManager.IsReadyLoad when done. OnStart then reads and removes that cache entry, builds the
 * view model and command, binds the view and initializes it for self or other. It then loads the
 * leader model and allows the fade-in once that load finishes. For another person, the command
 * also gets a close action chosen by where the profile was opened.
 */
using UnityEngine;
using Jalvezo.Common;
using Peldaria;
using Daughters;
using System.Collections.Generic;
 

// プロフィールモーダル画面
using System;
/// <summary>
/// プロフィールモーダル画面.
/// </summary>
public class ProfileSceneController : ModalSceneController
{
	/// <summary>
	/// パラメータ.
	/// </summary>
	public class ProfileSceneParams : BaseSceneController.BaseParams
	{
		/// <summary>
		/// Compared with the local user's id in SceneLoadEvent to choose between the self and other
		/// paths.
		/// </summary>
		public long personId;//プロフィールを表示する対象のperson.
		/// <summary>
		/// Copied into ProfileParam and later used by GetCloseAction to pick which screen's data to
		/// request again on close.
		/// </summary>
		public WhereOpenedProfile whereOpend;//どこからプロフィールを表示したか.

		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileSceneParams"/> class.
		/// </summary>
		/// <param name="personId">Person identifier.</param>
		public ProfileSceneParams(long personId, WhereOpenedProfile whereOpend)
		{
			this.personId = personId;
			this.whereOpend = whereOpend;
		}
	}

	/// <summary>
	/// プロフィールを開いた場所.
	/// </summary>
	public enum WhereOpenedProfile
	{
		/// <summary>
		/// 指定なし.
		/// </summary>
		Default,

		/// <summary>
		/// フレンド一覧から.
		/// </summary>
		FriendList,

		/// <summary>
		/// フレンドリクエストから.
		/// </summary>
		FriendRequest,

		/// <summary>
		/// フレンド検索から.
		/// </summary>
		FriendSearch,

		/// <summary>
		/// Facebookリストから.
		/// </summary>
		FacebookList,
	}

	/// <summary>プロフィール画面の描画に使うパラメーター.</summary>
	private class ProfileParam
	{
		/// <summary>
		/// Carries the self flag and the opening place from the static SceneLoadEvent to the
		/// instance's OnStart through Jackpot.ApplicationCache.
		/// </summary>
		public ProfileParam(bool isSelf, WhereOpenedProfile whereOpend)
		{
			this.isMySelf = isSelf;
			this.whereOpend = whereOpend;
		}
		public bool isMySelf{get; private set;}
		public WhereOpenedProfile whereOpend { get; private set;}
	}
	
	/// <summary>
	/// Written by SceneLoadEvent and read then removed by OnStart, so each OnStart depends on a
	/// SceneLoadEvent call having stored it first.
	/// </summary>
	public static readonly string ProfileIsSelfFlagCacheKey = "ProfileIsSelfFlagParam";

	public static ProfileSceneController Instance { get; private set; }

	private ProfileViewModel viewModel;
	private ProfileCommand command;

	[SerializeField] private ProfileView profileView;
	[SerializeField] private ProfilePartyView partyView;

	/// <summary>パーティ画面のPartyPreを操作するView.</summary>
	public ProfilePartyView PartyView { get { return partyView; } }

	/// <summary>
	/// Static because SceneLoadEvent is static; OnStart's self branch reads it, so it is only set
	/// after SceneLoadEvent has run.
	/// </summary>
	private static User myUser;

	/// <summary>
	/// リソースのロード完了
	/// </summary>
	public static void SceneLoadEvent(BaseSceneController.BaseParams args)
	{
		ProfileSceneController.ProfileSceneParams profileParams = args as ProfileSceneController.ProfileSceneParams;
		myUser = Jalvezo.Common.User.Instance;
		// A person id equal to the local user's id takes the self path, which needs no API call.
		if(myUser.PersonInfo.id != profileParams.personId) {
			Dictionary<string, object> profileParam = new Dictionary<string, object>{
				{ "person_id", profileParams.personId }
			};
			// For another person, both the cache entry and the model download start only inside
			// this callback, so IsReadyLoad stays unset until the response arrives and the
			// download completes.
			ApiRequest.Call<PersonGetProfileResponse>(profileParam,
				response => {
					PersonGetProfileResponse res = new PersonGetProfileResponse(response);
					Jackpot.ApplicationCache.Instance.Set<ProfileParam>(ProfileIsSelfFlagCacheKey, new ProfileParam(false,profileParams.whereOpend));
					// The leader is taken as the first character of the person's party; OnStart
					// displays the same character.
					DownLoadLeaderModel(res.person.party.characters[0]);
				}
			);
		}
		else{
			Jackpot.ApplicationCache.Instance.Set<ProfileParam>(ProfileIsSelfFlagCacheKey, new ProfileParam(true,profileParams.whereOpend));
			// Uses the first character of the user's first party, the same character OnStart
			// passes to LoadLeaderModel on the self path.
			DownLoadLeaderModel(myUser.Parties[0].characters[0]);
		}
	}

	/// <summary>
	/// パラメータを生成する.
	/// </summary>
	/// <param name="personId">Person identifier.</param>
	/// <param name="whereOpend">プロフィールを開いた場所.</param>
	public static ProfileSceneParams CreateParams(long personId, WhereOpenedProfile whereOpend)
	{
		return new ProfileSceneParams(personId, whereOpend);
	}

	/// <summary>
	/// Awake scene.
	/// </summary>
	protected override void OnAwake()
	{
		Instance = this;
	}

	/// <summary>
	/// Start scene.
	/// </summary>
	protected override void OnStart()
	{
		// Bindings are registered before profileView.Initialize, which passes the person data and
		// ViewKind to the command built on this view model.
		this.viewModel = new ProfileViewModel ();
		this.command = new ProfileCommand (viewModel);
		viewModel.PersonData.Bind(profileView.UpdatePersonData);
		viewModel.Kind.Bind(profileView.UpdateKindOfPerson);
		ProfileParam param = Jackpot.ApplicationCache.Instance.Get<ProfileParam>(ProfileIsSelfFlagCacheKey);
		// The entry is removed once it is read, so each SceneLoadEvent call feeds exactly one
		// OnStart.
		Jackpot.ApplicationCache.Instance.Remove(ProfileIsSelfFlagCacheKey);
		if(param.isMySelf) {
			profileView.Initialize(command);
			PartyCharacter character = myUser.Parties[0].characters[0];
			partyView.LoadLeaderModel(character, ()=>{
				// Fade-in is allowed only after the leader model has finished loading into the
				// party view.
				SceneManager.IsReadyFadeIn = true;
			});
		}
		else {
			// Reads back the profile response requested in SceneLoadEvent instead of keeping it
			// from that callback.
			var r = ApiResponseHelper.GetResponseInstance<PersonGetProfileResponse>(false);
			profileView.Initialize(r.person, r.friend_status, command);
			PersonCharacter character = r.person.party.characters[0];
			// Only the other-person path sets a close action; the self path leaves the command's
			// OnCloseModalAction as it is.
			command.OnCloseModalAction = GetCloseAction(param.whereOpend, r.person.id);
			partyView.LoadLeaderModel(character, ()=>{
				SceneManager.IsReadyFadeIn = true;
			});
		}
	}

  	/// <summary>
  	/// Queues a single character bundle in a short-lived Profile load sequence and sets
  	/// SceneManager.IsReadyLoad when the download completes; the overload below does the same for a
  	/// PersonCharacter.
  	/// </summary>
  	public static void DownLoadLeaderModel(PartyCharacter partyCharacter)
	{
		LoadSequence load = LoadSequence.Create (LifeTimeEnum.Short, CategoryEnum.Profile, true);
		load.AddLoadItem (new CharacterLoadItem (ResourceFormat.Bundle, CharacterModelInfo.GetModelInfo(partyCharacter)));

		load.OnDownloadCompleted = () => {
			SceneManager.IsReadyLoad = true;
		};

		load.ExecDownload ();
	}

	public static void DownLoadLeaderModel(PersonCharacter character)
	{
		LoadSequence load = LoadSequence.Create (LifeTimeEnum.Short, CategoryEnum.Profile, true);
		load.AddLoadItem (new CharacterLoadItem (ResourceFormat.Bundle, CharacterModelInfo.GetModelInfo(character)));

		load.OnDownloadCompleted = () => {
			SceneManager.IsReadyLoad = true;
		};

		load.ExecDownload ();
	}

	/// <summary>
	/// モーダルを閉じた際に、開いた元の画面のデータを再取得するアクションを返す.
	/// </summary>
	/// <param name="whereOpend">プロフィールを開いた場所.</param>
	/// <param name="id">表示しているpersonのID.</param>
	private Action GetCloseAction(WhereOpenedProfile whereOpend, int id)
	{
		// Each case returns a closure that, when run, repeats the request that fills the opening
		// screen and sets IsReadyLoad in its callback. FriendSearch requests the profile of the
		// shown person by id. Default returns an empty action that sets nothing.
		switch (whereOpend)
		{
			case WhereOpenedProfile.FriendList:
				return () => {
					ApiRequest.Call<GetFriendListResponse>(null, response => {
						SceneManager.IsReadyLoad = true;
					});
				};
			case WhereOpenedProfile.FriendRequest:
				return () => {
					ApiRequest.Call<FriendRequestListToMeResponse>(null, response => {
						SceneManager.IsReadyLoad = true;
					});
				};
			case WhereOpenedProfile.FriendSearch:
				return () => {
					Dictionary<string, object> searchParam = new Dictionary<string, object>{
						{ "person_id", id }
					};
					ApiRequest.Call<PersonGetProfileResponse>(searchParam, response => {
						SceneManager.IsReadyLoad = true;
					});
				};
			case WhereOpenedProfile.FacebookList:
				return () => {
					Dictionary<string, object> facebookParam = FacebookListUtil.CreateFacebookPersonsParam();
					// When CreateFacebookPersonsParam returns null, no request is sent, and this
					// action does not set IsReadyLoad.
					if(facebookParam != null) {
						ApiRequest.Call<FacebookPersonsResponse>(facebookParam, response => {
							SceneManager.IsReadyLoad = true;
						});
					}
				};
			default:
				return () => {};
		}
	}

	/// <summary>
	/// 戻る操作でモーダルを閉じる.
	/// </summary>
	protected override void OnEscape()
	{
		// The back operation goes through the same command call as ProfileView's back button.
		command.CloseScene();
	}

}
