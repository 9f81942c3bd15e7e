/*
 * Binds the routing assist, almighty assist and graphic flags from the view model to their
 * switches, so every flag change updates its switch. The values are only shown here; they are
 * saved by the scene controller.
 */
using UnityEngine;

public class SettingsQuestController : MonoBehaviour
{
	[ObjectLabel("簡易ルート表示", typeof(PushSwitchController)), SerializeField]
	private PushSwitchController routingAssistSetting;

	[ObjectLabel("オールマイティ範囲表示", typeof(PushSwitchController)), SerializeField]
	private PushSwitchController almightyAssistSetting;

	[ObjectLabel("グラフィック簡易表示", typeof(PushSwitchController)), SerializeField]
	private PushSwitchController graphicSetting;

	/// <summary>
	/// Must run before SettingsCommand.Init, so that the values Init loads reach the switches.
	/// </summary>
	public void Init(SettingsViewModel viewModel)
	{
		viewModel.RoutingAssist.Bind(OnChangeRoutingAssist);
		viewModel.AlmightyAssist.Bind(OnChangeAlmightyAssist);
		viewModel.GraphicSetting.Bind(OnChangeGraphicSetting);
	}

	private void OnChangeRoutingAssist(object sender, Jackpot.PropertyChangedEventArgs<bool?> e)
	{
		var value = e.NewValue.Value;
		this.routingAssistSetting.SetStatus(value);
	}

	private void OnChangeAlmightyAssist(object sender, Jackpot.PropertyChangedEventArgs<bool?> e)
	{
		var value = e.NewValue.Value;
		this.almightyAssistSetting.SetStatus(value);
	}

	private void OnChangeGraphicSetting(object sender, Jackpot.PropertyChangedEventArgs<bool?> e)
	{
		var value = e.NewValue.Value;
		this.graphicSetting.SetStatus(value);
	}
}
