using System;
using System.Collections.Generic;
using Jalvezo.Common;
using Peldaria;

/// <summary>
/// One entry point for account linking: passes each call to the service's manager
/// (SocialManagerBase), asks the server for the account's links, and runs the account transfer
/// (taking over the account a link belongs to) or cancels it.
/// </summary>
public class DataLinkManager
{
	private static DataLinkManager instance;

	public static DataLinkManager Instance
	{
		get {
			if (instance == null) {
				instance = new DataLinkManager();
			}
			return instance;
		}
	}

	public void IsSignIn(DataLinkServiceType serviceType, Action<bool> callback)
	{
		GetManager(serviceType).IsSignIn(callback);
	}

	public void Link(DataLinkServiceType serviceType, Action<DataLinkResult> callback, DataLink linkStatus)
	{
		GetManager(serviceType).Link(callback, linkStatus);
	}

	public void Unlink(DataLinkServiceType serviceType, Action<DataLinkResult> callback)
	{
		GetManager(serviceType).Unlink(callback);
	}

	public void SignOut(DataLinkServiceType serviceType)
	{
		GetManager(serviceType).SignOut();
	}

	/// <summary>Asks the server which services the account is linked to (result.DataLinkStatus).</summary>
	public void LinkStatus(Action<DataLinkResult> callback)
	{
		ApiRequest.Call<DataLinkStatusResponse>(null, response => {
			var status = new DataLinkStatusResponse(response);
			var result = new DataLinkResult(DataLinkErrorType.None);
			result.DataLinkStatus = status;
			callback(result);
		}, DataLinkUtil.CreateApiErrorCodeCallback(code => callback(new DataLinkResult(DataLinkErrorType.ApiError, code))));
	}

	/// <summary>Whether a link found another account whose data can be taken over.</summary>
	public bool CanTransferOptions(DataLinkServiceType serviceType, List<Option> options)
	{
		if (serviceType == DataLinkServiceType.None || options == null) {
			return false;
		}
		return options.Count > 0;
	}

	/// <summary>Takes over the linked account chosen in the result and logs in as it, past the tutorial that account went through.</summary>
	public void Transfer(DataLinkResult dataLinkResult, Action<DataLinkResult> callback)
	{
		DataLinkApiRequest.LoginAfterTransfer(dataLinkResult, response => {
			AccountTutorialUtil.AllPass();
			var result = new DataLinkResult(DataLinkErrorType.None);
			result.ServiceType = dataLinkResult.ServiceType;
			result.Id = dataLinkResult.Id;
			callback(result);
		}, DataLinkUtil.CreateApiErrorCodeCallback(code => callback(new DataLinkResult(DataLinkErrorType.ApiError, code))));
	}

	/// <summary>Declines the transfer: the server drops the link found for the other account.</summary>
	public void CancelTransfer(DataLinkResult dataLinkResult, Action<DataLinkResult> callback)
	{
		var parameter = new Dictionary<string, object> { { "service_type", (int)dataLinkResult.ServiceType } };
		ApiRequest.Call<CancelTransferResponse>(parameter, response => {
			var result = new DataLinkResult(DataLinkErrorType.None);
			result.ServiceType = dataLinkResult.ServiceType;
			callback(result);
		}, DataLinkUtil.CreateApiErrorCodeCallback(code => callback(new DataLinkResult(DataLinkErrorType.ApiError, code))));
	}

	/// <summary>Keeps whether the player chose to link with the platform's game service at start.</summary>
	public void SavePrefsActivateStatus(DataLinkActivateStatus status)
	{
		PlayerPrefsUtil.SetInt(PrefKey.DATALINK_ACTIVATE_STATUS, (int)status);
		PlayerPrefsUtil.Save();
	}

	private static SocialManagerBase GetManager(DataLinkServiceType serviceType)
	{
		switch (serviceType) {
		case DataLinkServiceType.Facebook:
			return FacebookManager.Instance;
		case DataLinkServiceType.GameCenter:
			return GameCenterManager.Instance;
		case DataLinkServiceType.Gpgs:
			return GpgsManager.Instance;
		case DataLinkServiceType.RennoToID:
			return RennoToIDManager.Instance;
		default:
			return DummySocialManager.Instance;
		}
	}
}
