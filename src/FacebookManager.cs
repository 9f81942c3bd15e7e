/*
 * Links the player's account to Facebook through a chain of asynchronous callbacks. Link resets
 * the per-request state and calls ExecFBState. That method initializes the SDK, then logs in, then
 * queries the profile and friend list. Each callback either calls ExecFBState again or moves to
 * the next step, so these steps always run in this order. GetFriendsCallback fills Me and Friends.
 * It then sends the id and token to the server, rejects a different account, or reports success
 * directly. Every outcome ends in ExecResultCallback, which builds a DataLinkResult and passes it
 * to the callback saved by Link or Unlink.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MiniJSON;
using CasualCore.Lib;
using Peldaria;
using Jalvezo.Common;


public class FacebookManager
	: SocialManagerBase
{
	private const string FBScope = "public_profile,user_friends";
	/// <summary>
	/// Graph query for the signed-in user's id, name and picture, plus up to 100 friends with the
	/// same fields; GetFriendsCallback parses this shape.
	/// </summary>
	private const string FBApiQuery = "/me?fields=id,name,picture,friends.limit(100){id,name,picture}";

	//======== シングルトン 開始 ======================================================
	private static FacebookManager instance;
	private FacebookManager()
	{
		fbFriends = null;
		fbInitCallback = null;
		Me = null;
	}
	/// <summary>
	/// Created on first access. The private constructor keeps every caller on this one instance, so
	/// the per-request fields below are shared by all links.
	/// </summary>
	public static FacebookManager Instance
	{
		get {
			if( instance == null ) {
				instance = new FacebookManager();
			}
			return instance;
		}
	}
	//======== シングルトン 終了 ======================================================

	private List<FacebookUser> fbFriends;

	private Action<DataLinkResult> resultCallback;
	/// <summary>
	/// Set once the server link call has been sent; while it is true, ExecFBState skips the profile
	/// query. WorkInit clears it at the start of each Link or Unlink.
	/// </summary>
	private bool isGetUserInfo;
	private LinkFacebookResponse linkResponse;

	public FacebookUser Me { get; private set; }
	public List<FacebookUser> Friends { get { return fbFriends; } }

	private DataLink linkStatus;

	/// <summary>
	/// Holds a single pending continuation for FB.Init. A second FBInit before init completes
	/// replaces it. OnInitComplete runs it once and then clears it.
	/// </summary>
	private Action fbInitCallback;

	public override void IsSignIn(Action<bool> callback) {
		if( FB.IsInitialized == false ) {
			FBInit( () => {
				callback( FB.IsLoggedIn );
			});
		} else {
			callback( FB.IsLoggedIn );
		}
	}

	public override void SignOut() {
		if( FB.IsInitialized == false ) {
			FBInit( () => {
				if( FB.IsLoggedIn ) {
					FB.Logout();
				}
			});
		} else {
			if( FB.IsLoggedIn ) {
				FB.Logout();
			}
		}
	}

	/// <summary>
	/// linkStatus is the account already recorded for Facebook, or null when there is none.
	/// GetFriendsCallback uses it to choose between a server link and a match check.
	/// </summary>
	public override void Link( Action<DataLinkResult> resultCallback, DataLink linkStatus )
	{
		WorkInit();
		this.resultCallback = resultCallback;
		this.linkStatus = linkStatus;

		ExecFBState();
	}

	public override void Unlink( Action<DataLinkResult> resultCallback = null )
	{
		WorkInit();
		this.resultCallback = resultCallback;

		// Sends no parameters. On success the local profile data is cleared before reporting, so
		// the result carries no Id or Facebook data. The Facebook session is closed afterwards.
		ApiRequest.Call<UnlinkFacebookResponse>(
			null,
			response => {
				Me = null;
				fbFriends = null;
				ExecResultCallback( DataLinkErrorType.None );
				SignOut();
			},
			apiErrorCodeCallbackDict,
			false
		);
	}

	public FacebookUser GetFacebookFriend( string facebookId ) {
		if( Friends == null ) {
			return null;
		}

		return Friends.Find( x => x.Id == facebookId );
	}


	void WorkInit() {
		resultCallback = null;
		isGetUserInfo = false;
		linkStatus = null;
		linkResponse = null;
	}

	void FBInit( Action callback ) {
		fbInitCallback = callback;
		FB.Init(
			OnInitComplete,
			OnHideUnity
		);
	}

	void DataLinkProcess( string facebookId, string accessToken ) {
		isGetUserInfo = true;

		var parameters = new Dictionary<string, object> {
			{ "sns_id", Encrypt(facebookId) },
			{ "access_token", Encrypt(accessToken) }
		};

		logger.Debug( "<DataLink>" );
		logger.Debug( "FacebookId: " + FB.UserId );
		logger.Debug( "FacebookId(Encrypted): " + Encrypt(facebookId) );

		ApiRequest.Call<LinkFacebookResponse>(
			parameters,
			response => {
				// Userにマージしている
				var link_st = User.Instance.DataLinkStatuses.FirstOrDefault( st => st.service_type==ServiceType.facebook );
				// Updates the existing Facebook entry in place, or appends one when none exists,
				// so repeating a link does not add a second entry. The stored id is the raw one,
				// not the encrypted form sent to the server.
				if( link_st != null ) {
					link_st.service_id = facebookId;
				} else {
					User.Instance.DataLinkStatuses.Add(
						new DataLink( facebookId, ServiceType.facebook )
					);
				}

				logger.Debug(Json.Serialize(response));
				linkResponse = new LinkFacebookResponse(response);
				ExecResultCallback( DataLinkErrorType.None );
			},
			apiErrorCodeCallbackDict,
			false
		);
	}

	void ExecFBState()
	{
		// Each step returns after starting its asynchronous call. The callback calls this method
		// again, which then falls through to the next unmet condition: init, then login, then the
		// profile query.
		if( FB.IsInitialized == false ) {
			FBInit( () => {
				ExecFBState();
			});
			return;
		}

		if( FB.IsLoggedIn == false ) {
			FB.Login( FBScope, LoginCallback );
			logger.Debug( "login" );
			return;
		}

		if( isGetUserInfo == false ) {
			FB.API( Uri.EscapeUriString(FBApiQuery), Facebook.HttpMethod.GET, GetFriendsCallback );
			logger.Debug( "try data link" );
		}
	}

	FacebookUser CreateFacebookUser( JsonReader friendJson )
	{
		bool installed = false;
		if( friendJson.Getkeys().Contains("installed") ) {
			installed = friendJson.GetBool("installed");
		}

		// Expects picture.data.url to be present. The same reader shape serves both the top-level
		// user and each friend entry.
		return new FacebookUser(
			friendJson.GetString( "id" ),
			friendJson.GetString( "name" ),
			friendJson.GetField( "picture" ).GetField( "data" ).GetString( "url" )
		);
	}

	void ExecResultCallback( DataLinkErrorType error, ErrorCode errorCode = 0 )
	{
		var result = new DataLinkResult();
		result.ServiceType = DataLinkServiceType.Facebook;
		result.Error = error;
		result.ErrorCode = errorCode;

		// linkResponse exists only after DataLinkProcess succeeds. When the account already
		// matched linkStatus, Options stay unset. After Unlink, Me is null, so no Id is set.
		if( error == DataLinkErrorType.None ) {
			if( Me != null ) {
				Id = Me.Id;
				result.Id = Me.Id;
				result.Facebook = new FacebookResult( Me, fbFriends );
			}

			if( linkResponse != null && linkResponse.options != null ) {
				result.Options = linkResponse.options;
				result.CurrentPurchasedStone = linkResponse.purchased_stone;
			}

			logger.Debug( "complete" );
		} else {
			// Any failure drops the loaded profile, leaving Me null for callers.
			Me = null;
			logger.Debug( "error: " + error );
		}

		if( resultCallback != null ) {
			resultCallback(result);
		}
	}

	protected override void ApiErrorCodeCallback(ErrorCode errorCode) {
		ExecResultCallback( DataLinkErrorType.ApiError, errorCode );
	}


	//======== PunityFacebook Callback 開始 ===========================================
	void OnInitComplete()
	{
		if( fbInitCallback != null ) {
			fbInitCallback();
			fbInitCallback = null;
		}
	}

	void OnHideUnity(bool isGameShown)
	{
	}

	void LoginCallback( FBResult result )
	{
		// An SDK error and a login that ends still logged out (for example a dismissed dialog)
		// both report LoginError.
		if( string.IsNullOrEmpty(result.Error) == false ) {
			logger.Debug( "LoginCallback: " + result.Error );
			ExecResultCallback( DataLinkErrorType.LoginError );
			return;
		}
		if( FB.IsLoggedIn == false ) {
			ExecResultCallback( DataLinkErrorType.LoginError );
			return;
		}

		ExecFBState();
	}

	void GetFriendsCallback( FBResult result )
	{
		if( string.IsNullOrEmpty(result.Error) == false ) {
			ExecResultCallback( DataLinkErrorType.LoginError );
			return;
		}
		logger.Debug( "facebook json: " + result.Text );

		JsonReader json = new JsonReader( result.Text );

		Me = CreateFacebookUser(json);
		// Friends becomes an empty list, not null, when the response has no friends field.
		fbFriends = new List<FacebookUser>();
		if( json.Getkeys().Contains("friends") ) {
			List<object> friends = json.GetField("friends").GetList("data");
			foreach( var friend_src in friends ) {
				var friend = new JsonReader( friend_src as Dictionary<string,object> );
				var user = CreateFacebookUser( friend );

				fbFriends.Add( user );

				logger.Debug( user.ToString() );
			}
		}

		// There are three outcomes. With no recorded link, the id and access token go to the
		// server. A recorded id that differs from this account signs out and reports a mismatch,
		// and ExecResultCallback then also clears Me. A matching id reports success without a
		// server call.
		if( linkStatus == null ) {
			DataLinkProcess( Me.Id, FB.AccessToken );
		}
		else if( linkStatus.service_id != Me.Id ) {
			fbFriends = null;
			SignOut();
			ExecResultCallback( DataLinkErrorType.ServiceIdMismatchError );
		} else {
			ExecResultCallback( DataLinkErrorType.None );
		}
	}
	//======== PunityFacebook Callback 終了 ===========================================
}
