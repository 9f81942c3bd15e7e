using Jackpot;

/// <summary>
/// 設定画面の子画面の連携
/// </summary>
public class SettingsViewModel
{
	/// <summary>
	/// Initializes a new instance of the SettingsViewModel class.
	/// </summary>
	public SettingsViewModel()
	{
		// Volumes start at full scale (1) until SettingsCommand.Init loads the stored values.
		BgmVolume      = new BindableObject<float>(1f);
		SeVolume       = new BindableObject<float>(1f);
		VoiceVolume    = new BindableObject<float>(1f);
		// The flags start null, so reading .Value.Value before SettingsCommand.Init throws.
		RoutingAssist  = new BindableObject<bool?>();
		AlmightyAssist = new BindableObject<bool?>();
		GraphicSetting = new BindableObject<bool?>();
		PushOfficial   = new BindableObject<bool?>();
	}

	/// <summary>
	/// 背景音量
	/// </summary>
	public BindableObject<float> BgmVolume { get; private set; }

	/// <summary>
	/// 効果音音量
	/// </summary>
	public BindableObject<float> SeVolume { get; private set; }

	/// <summary>
	/// ボイス音量
	/// </summary>
	public BindableObject<float> VoiceVolume { get; private set; }

	/// <summary>
	/// Quest routing assist flag, saved as bit 1 of the assist status.
	/// </summary>
	public BindableObject<bool?> RoutingAssist { get; private set; }

	/// <summary>
	/// Almighty range display flag, saved as bit 2 of the assist status.
	/// </summary>
	public BindableObject<bool?> AlmightyAssist { get; private set; }

	/// <summary>
	/// Simple graphics flag, saved to QUEST_GRAPHIC_SETTING as 1 or 0.
	/// </summary>
	public BindableObject<bool?> GraphicSetting { get; private set; }

	/// <summary>
	/// 運営からのお知らせに関して
	/// </summary>
	public BindableObject<bool?> PushOfficial { get; private set; }
}
