/// <summary>Services an account can be linked to; the numbers are the server's ServiceType values.</summary>
public enum DataLinkServiceType
{
	None = 0,
	GameCenter = 1,
	Gpgs = 2,
	RennoToID = 3,
	Facebook = 4,
}

/// <summary>How a link, unlink or transfer ended (DataLinkResult.Error).</summary>
public enum DataLinkErrorType
{
	None,
	LoginError,
	LogoutError,
	ApiError,
	GameServiceLoginError,
	GameServiceOpenedSavedGameError,
	GameServiceSavedGameDataError,
	ServiceIdMismatchError,
	RennotoIdMaintenanceError,
}

/// <summary>The message the data link screens show after a successful operation.</summary>
public enum DataLinkUIMessageType
{
	None,
	Logined,
	Logouted,
	Transfered,
}

/// <summary>Whether the player chose to use a service's sign-in (kept in PlayerPrefs by DataLinkManager).</summary>
public enum DataLinkActivateStatus
{
	Default,
	Activate,
	Ignore,
}
