/*
 * Keeps the official-notification switch in step with the view model. On every change it also
 * sends the flag to the plugin binding and stores it in player prefs as 1 or 0.
 */
using System;

using UnityEngine;

public class SettingsPushController : MonoBehaviour
{
	[ObjectLabel("運営からの通知設定", typeof(PushSwitchController)), SerializeField]
	private PushSwitchController officialSetting;

	public void Init(SettingsViewModel viewModel)
	{
		viewModel.PushOfficial.Bind(OnChangeOfficialSetting);
	}

	private void OnChangeOfficialSetting(object sender, Jackpot.PropertyChangedEventArgs<bool?> e)
	{
		// Reads the inner value of the nullable, so the flag must be set before this handler can
		// run.
		var value = e.NewValue.Value;
		this.officialSetting.SetStatus(value);
		PwPluginObject.Instance.Binding.UpdateParseColumn(ParseColumn.isPushNotificationEnabled, value);
		PlayerPrefsUtil.SetInt(PrefKey.SETTINGS_PUSH_OFFICIAL, Convert.ToInt32(value));
	}
}
