/*
 * Produces one device identifier, computed when Instance is first read and kept in Value.
 * Candidates are tried in order: advertising ID, the deviceToken from the plugin's installation
 * JSON, SystemInfo.deviceUniqueIdentifier, then a new GUID. The first non-empty candidate wins.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using Jackpot;

/// <summary>
/// デバイスID
/// </summary>
public class DeviceId {
	private static DeviceId instance;
	public static DeviceId Instance {
		get {
			// The instance is created on first access, and later reads return the same object.
			return instance != null ? instance : instance = new DeviceId();
		}
	}
	public string Value {
		get;
		private set;
	}

	private DeviceId() {
		Value = GetDeviceId();
	}

	private string GetDeviceId() {
		string usingId = GetAdvertisingId();
		if(!String.IsNullOrEmpty(usingId)){
			return usingId;
		}

        string parseInstallationData = PwPluginObject.Instance.Binding.GetParseInstallationData();
        usingId = GetParseDeviceToken(parseInstallationData);
		if(!String.IsNullOrEmpty(usingId)) {
			return usingId;
		}

		// NOTE: 改変に強い端末寄りIDになるとは限らない
		usingId = SystemInfo.deviceUniqueIdentifier;
		if(!String.IsNullOrEmpty(usingId)) {
			return usingId;
		}

        // NOTE: 端末識別不能な問題があったら補填(そんなことはほぼ無いと思われる)
		usingId = Guid.NewGuid().ToString();
		return usingId;
	}

    private string GetAdvertisingId()
    {
        string advertisingID = string.Empty;
        try
        {
            AndroidUtility.UsingUnityPlayerActivity(currentActivity =>
            {
                var adIdClient = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
                AndroidJavaObject adInfo = adIdClient.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);
                advertisingID = adInfo.Call<string>("getId").ToString();
            });
        }
        catch
        {
            // Any failure in the Java calls yields an empty string, which makes GetDeviceId move
            // on to the next candidate.
            advertisingID = string.Empty;
        }
        return advertisingID;
    }

    private string GetParseDeviceToken(string json)
    {
        string key = "deviceToken";
        string parseDeviceToken = string.Empty;
        // Null or empty JSON skips parsing, and a missing key yields the empty default.
        if (!string.IsNullOrEmpty(json))
        {
            var reader = new CasualCore.Lib.JsonReader(json);
            parseDeviceToken = reader.GetString(key, string.Empty);
        }

        return parseDeviceToken;
    }
}
