/*
 * Exposes the app's bundle version, identifier and name as static properties, each read from
 * AndroidGeneralBinding on every access.
 */
using UnityEngine;

public class BundleInfo : MonoBehaviour
{
	public static string BundleVersion
	{
		get
		{
			return AndroidGeneralBinding.GetBundleVersion();
		}
	}

	public static string BundleIdentifier
	{
		get
		{
			return AndroidGeneralBinding.GetBundleIdentifier();
		}
	}

	public static string ApplicationName
	{
		get
		{
			return AndroidGeneralBinding.GetApplicationName();
		}
	}
}
