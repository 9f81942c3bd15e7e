using System;
using System.Runtime.InteropServices;

/// <summary>Facts about the device the game runs on, for the support mail and the device check.</summary>
public class DeviceInfo
{
	private static DeviceInfo instance;

	public static DeviceInfo Instance
	{
		get {
			if (instance == null) {
				instance = new DeviceInfo();
			}
			return instance;
		}
	}

	/// <summary>The device's model.</summary>
	public string Models
	{
		get { return RuntimeInformation.OSArchitecture + " " + RuntimeInformation.FrameworkDescription; }
	}

	/// <summary>The operating system's name and version.</summary>
	public string OS
	{
		get { return RuntimeInformation.OSDescription; }
	}

	/// <summary>The operating system's version, dotted numbers ("10.0.19045").</summary>
	public string OsVersion
	{
		get { return Environment.OSVersion.Version.ToString(); }
	}

	/// <summary>Memory available to the game, in megabytes.</summary>
	public int MemorySize
	{
		get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
	}
}
