/// <summary>Whether push notifications are on, as the push settings screen shows it.</summary>
public enum PushSettingState
{
	Disabled,
	Enabled,
}
