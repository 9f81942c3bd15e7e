using Jalvezo.Common;

/// <summary>Values the server's authentication reads from the client.</summary>
public static class AuthUtil
{
	/// <summary>The platform's number (Peldaria.PlatformType), sent as X-PLATFORM.</summary>
	public static int PlatformCode
	{
		get { return (int)PlatformTypeResolver.GetAssetBundlePlatformType(); }
	}
}
