using UnityEngine;

/// <summary>The application's own name, identifier and version (what the Android package declares).</summary>
public static class AndroidGeneralBinding
{
	public static string GetBundleVersion()
	{
		return Application.version;
	}

	public static string GetBundleIdentifier()
	{
		return Application.identifier;
	}

	public static string GetApplicationName()
	{
		return Application.productName;
	}
}
