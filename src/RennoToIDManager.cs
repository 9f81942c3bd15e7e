using System;
using Peldaria;
using UnityEngine;

/// <summary>
/// Linking with the RennoTo ID web service: Link opens its sign-in page in the browser, which
/// returns to the app through the URL scheme (UrlSchemeCallback). There is no session kept on the
/// device, so IsSignIn answers false and a link attempt ends with LoginError unless the service
/// answers with an authorization code.
/// </summary>
public class RennoToIDManager : SocialManagerBase
{
	private static RennoToIDManager instance;

	public static RennoToIDManager Instance
	{
		get {
			if (instance == null) {
				instance = new RennoToIDManager();
			}
			return instance;
		}
	}

	private Action<DataLinkResult> resultCallback;

	private RennoToIDManager()
	{
	}

	public override void IsSignIn(Action<bool> callback)
	{
		callback(false);
	}

	public override void SignOut()
	{
		Id = null;
	}

	public override void Link(Action<DataLinkResult> resultCallback, DataLink linkStatus)
	{
		this.resultCallback = resultCallback;
		string url = RennoToIDConfig.GetRootUrl() + "oauth/authorize"
			+ "?client_id=" + Uri.EscapeDataString(RennoToIDConfig.ClientID)
			+ "&scope=" + Uri.EscapeDataString(RennoToIDConfig.Scope)
			+ "&redirect_uri=" + Uri.EscapeDataString(RennoToIDConfig.AppCallbackUrl);
		Application.OpenURL(url);
	}

	/// <summary>The browser returned to the app (RennoToIDConfig.Host of the URL scheme).</summary>
	public void UrlSchemeCallback(Uri uri)
	{
		var query = Jackpot.QueryParameter.ParseQuery(uri.Query);
		string code = query.GetParam("code");
		var result = new DataLinkResult(string.IsNullOrEmpty(code) ? DataLinkErrorType.LoginError : DataLinkErrorType.None);
		result.ServiceType = DataLinkServiceType.RennoToID;
		result.Id = code;
		if (result.Error != DataLinkErrorType.None) {
			Report(result);
			return;
		}
		// The code links this account on the server, which answers the accounts it may take over.
		var param = new System.Collections.Generic.Dictionary<string, object> { { "sns_id", code } };
		ApiRequest.Call<LinkRennoToIDResponse>(param, response => {
			var link = new LinkRennoToIDResponse(response);
			Id = code;
			result.Options = link.options;
			result.CurrentPurchasedStone = link.purchased_stone;
			Report(result);
		}, apiErrorCodeCallbackDict);
	}

	protected override void ApiErrorCodeCallback(ErrorCode errorCode)
	{
		var result = new DataLinkResult(errorCode == ErrorCode.MAINTENANCE ? DataLinkErrorType.RennotoIdMaintenanceError : DataLinkErrorType.ApiError, errorCode);
		result.ServiceType = DataLinkServiceType.RennoToID;
		Report(result);
	}

	private void Report(DataLinkResult result)
	{
		Action<DataLinkResult> callback = resultCallback;
		resultCallback = null;
		if (callback != null) {
			callback(result);
		}
	}
}
