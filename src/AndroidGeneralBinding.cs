/*
 * Reports the app's version and identifier from Unity's Application, and its name from the
 * assembly's product attribute.
 */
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
		return Application.bundleIdentifier;
	}

	public static string GetApplicationName()
	{
		var product = (System.Reflection.AssemblyProductAttribute)System.Attribute.GetCustomAttribute(
			typeof(AndroidGeneralBinding).Assembly, typeof(System.Reflection.AssemblyProductAttribute));
		// Without an AssemblyProductAttribute, the assembly's own name is returned.
		return product != null ? product.Product : typeof(AndroidGeneralBinding).Assembly.GetName().Name;
	}
}
