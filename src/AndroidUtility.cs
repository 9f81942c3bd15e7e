using System;
using UnityEngine;

/// <summary>Access to the Android player activity through the Java bridge.</summary>
public static class AndroidUtility
{
	/// <summary>Runs action with the current UnityPlayer activity.</summary>
	public static void UsingUnityPlayerActivity(Action<AndroidJavaObject> action)
	{
		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		action(activity);
	}
}
