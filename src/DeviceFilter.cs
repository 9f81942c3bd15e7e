using System;
using UnityEngine;

/// <summary>
/// 端末フィルター.
/// </summary>
public class DeviceFilter
{
	private DeviceFilter()
	{
	}

	/// <summary>
	/// Ram下限.
	/// </summary>
	static int RamBorder = 550;
	/// <summary>
	/// Android OSバージョン下限.
	/// </summary>
	static string AndroidOSVersionBorder = "4.0.0";
	/// <summary>
	/// iPhone OSバージョン下限.
	/// </summary>
	static string iPhoneOSVersionBorder = "7.0.0";

	/// <summary>
	/// 動作対象デバイスチェックを行う.
	/// </summary>
	/// <param name="supportedEvent">対象なら実行されるイベント.</param>
	/// <param name="unsupportedEvent">対象外なら実行されるイベント.</param>
	/// <param name="onFailedCheck">チェック時に中でエラーが発生したら実行されるイベント.</param>
	public static void CheckSupportedDevice(System.Action supportedEvent = null, System.Action unsupportedEvent = null, System.Action<Exception> onFailedCheck = null)
	{
		supportedEvent = supportedEvent ?? (() => {});
		unsupportedEvent = unsupportedEvent ?? (() => {});
		onFailedCheck = onFailedCheck ?? (e => {});
		try
		{
			// Ramチェック
			if (DeviceInfo.Instance.MemorySize < RamBorder)
			{
				unsupportedEvent();
				return;
			}

			// OSバージョンチェック
			string osVersion = "0.0.0";
			#if UNITY_IOS
			osVersion = iPhoneOSVersionBorder;
			#elif UNITY_ANDROID
			osVersion = AndroidOSVersionBorder;
			#endif
			if (IsUnsupportedOsVersion(osVersion))
			{
				unsupportedEvent();
				return;
			}

			supportedEvent();
		}
		catch (Exception e)
		{
			onFailedCheck(e);
		}
	}

	/// <summary>
	/// 本体の警告メッセージを取得.
	/// </summary>
	public static string WarningMessage()
	{
		string message = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Title.DeviceCheckUnsupportedDevice) + "\n";
		message += "\n";
#if UNITY_ANDROID
		message += Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Title.DeviceCheckMemory, DeviceInfo.Instance.MemorySize) + "\n";
#endif
		message += Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Title.DeviceCheckDeviceModel, DeviceInfo.Instance.Models);
		return message;
	}

	static bool IsUnsupportedOsVersion(string border)
	{
		string[] input = DeviceInfo.Instance.OsVersion.Split('.');
		string[] limit = border.Split('.');

		int length = Mathf.Min(input.Length, limit.Length);
		for (int i = 0; i < length; i++)
		{
			int inputNumeric = int.Parse(input[i]);
			int limitNumeric = int.Parse(limit[i]);
			if (inputNumeric < limitNumeric)
			{
				return true;
			}
			else if(inputNumeric > limitNumeric)
			{
				return false;
			}
		}
		return false;
	}
}
