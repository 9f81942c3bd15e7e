/*
 * Links the player's account to the platform game service, using the player identifier from
 * GameServiceManager. Link resets the per-request state. In the editor it reports success at once;
 * otherwise it authenticates, waiting for the base class's success or failure hooks when the
 * player is not already signed in. After sign-in, any recorded link is compared with the current
 * identifier; with no record, the encrypted identifier is sent to the server. Every outcome ends
 * in ExecResultCallback, which passes a DataLinkResult to the callback saved by Link.
 */
using System;
using System.Linq;
using Jackpot;
using Jackpot.Social.GameService;
using Peldaria;
using Jalvezo.Common;

public class GameCenterManager
	: SocialManagerBase
{
	//======== シングルトン 開始 ======================================================
	static GameCenterManager instance;
	GameCenterManager()
	{
	}
	public static GameCenterManager Instance
	{
		get {
			if( instance == null ) {
				instance = new GameCenterManager();
			}
			return instance;
		}
	}
	//======== シングルトン 終了 ======================================================

	public override void IsSignIn(Action<bool> callback)
	{
		// Only reads the current state and starts no initialization, so before initialization the
		// answer is false.
		if( GameServiceManager.Instance.IsInitialized == false) {
			callback(false);
			return;
		}

		if( GameServiceManager.Instance.IsSignedIn() == false ) {
			callback(false);
			return;
		}

		callback(true);
	}

	public override void SignOut() {
	}

	Action<DataLinkResult> resultCallback;

	LinkGameCenterResponse linkResponse;

	DataLink linkStatus;

	public override void Link( Action<DataLinkResult> resultCallback, DataLink linkStatus )
	{
		WorkInit();
		this.resultCallback = resultCallback;
		this.linkStatus = linkStatus;

		// In the editor no authentication runs. Success is reported with whatever identifier
		// GameServiceManager returns there, and no server link is made.
		if( Platform.IsEditor() ) {
			ExecResultCallback( DataLinkErrorType.None );
			return;
		}
		Authenticate();
	}

	protected override void ApiErrorCodeCallback(ErrorCode errorCode) {
		ExecResultCallback( DataLinkErrorType.ApiError, errorCode );
	}

	protected override void OnSuccessAuthenticate()
	{
		base.OnSuccessAuthenticate ();
		// The handlers added in Authenticate are removed before continuing, so they fire once per
		// authentication attempt.
		RemoveAuthenticateEvents();
		logger.Debug("Complete GameCenter Login");
		AfterSignInProcess();
	}

	protected override void OnFailAuthenticate(GameServiceError error)
	{
		base.OnFailAuthenticate (error);
		RemoveAuthenticateEvents();
		logger.Debug("Error GameCenter Login (jackpot) : " + error);
		// No retry is attempted; the failure goes straight to the saved callback.
		ExecResultCallback( DataLinkErrorType.GameServiceLoginError );
	}

	/// <summary>
	/// Clears what the previous request left behind, so its response or callback cannot carry into
	/// this one.
	/// </summary>
	void WorkInit() {
		resultCallback = null;
		linkResponse = null;
		linkStatus = null;
	}

	void Authenticate()
	{
		logger.Debug( "Initialize : " + GameServiceManager.Instance.IsSignedIn() );
		// If the player is already signed in, authentication is skipped and the code goes straight
		// to the link check.
		if( GameServiceManager.Instance.IsSignedIn() ) {
			AfterSignInProcess();
		} else {
			logger.Debug("Authenticate : " + GameServiceManager.Instance.IsSignedIn());
			AddAuthenticateEvents();
			GameServiceManager.Instance.Authenticate();
		}
	}

	void AfterSignInProcess()
	{
		if( linkStatus == null ) {
			DataLinkProcess();
		}
		else if( linkStatus.service_id != GameServiceManager.Instance.PlayerIdentifier() ) {
			SignOut();
			ExecResultCallback(DataLinkErrorType.ServiceIdMismatchError);
		}
		else {
			ExecResultCallback( DataLinkErrorType.None );
		}
	}

	void DataLinkProcess()
	{
		logger.Debug( "GameCenter ID : " + GameServiceManager.Instance.PlayerIdentifier() );
		// Only the encrypted identifier is sent to the server; User keeps the raw one, which the
		// link check compares.
		string snsId = Encrypt( GameServiceManager.Instance.PlayerIdentifier() );

		var parameters = new System.Collections.Generic.Dictionary<string, object> {
			{ "sns_id", snsId }
		};

		ApiRequest.Call<LinkGameCenterResponse>(
			parameters,
			response => {
				// Userにマージしている
				var link_st = User.Instance.DataLinkStatuses.FirstOrDefault( st => st.service_type==ServiceType.gc );
				if( link_st != null ) {
					link_st.service_id = GameServiceManager.Instance.PlayerIdentifier();
				} else {
					User.Instance.DataLinkStatuses.Add(
						new DataLink( GameServiceManager.Instance.PlayerIdentifier(), ServiceType.gc )
					);
				}

				linkResponse = new LinkGameCenterResponse(response);
				ExecResultCallback( DataLinkErrorType.None );
			},
			apiErrorCodeCallbackDict,
			false
		);
	}

	void ExecResultCallback( DataLinkErrorType error, ErrorCode errorCode = 0 )
	{
		var result = new DataLinkResult();
		result.ServiceType = DataLinkServiceType.GameCenter;
		result.Error = error;
		result.ErrorCode = errorCode;

		if( error == DataLinkErrorType.None ) {
			// Success always sets the base Id to the current identifier, including on the editor
			// path where no server call was made.
			Id = GameServiceManager.Instance.PlayerIdentifier();
			result.Id = Id;

			// linkResponse exists only after DataLinkProcess succeeds, so Options and
			// CurrentPurchasedStone are filled only on a fresh server link.
			if( linkResponse != null && linkResponse.options != null ) {
				result.Options = linkResponse.options;
				result.CurrentPurchasedStone = linkResponse.purchased_stone;
			}

			logger.Debug( "ExecResultCallback: success" );
		} else {
			logger.Debug( "ExecResultCallback: error: " + error );
		}

		if( resultCallback != null ) {
			resultCallback(result);
		}
	}
}
