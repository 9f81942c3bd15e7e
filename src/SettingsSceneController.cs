/*
 * Builds the settings scene. OnAwake creates one view model and one command and gives the command
 * to the view. OnStart binds the volume, quest and push controllers, then loads the stored values
 * into the view model. On destroy, the assist and graphic flags are written back to storage.
 */
using UnityEngine;

/// <summary>
/// 設定画面のシーンを制御
/// </summary>
public class SettingsSceneController : BaseSceneController
{
	/// <summary>
	/// Viewの制御
	/// </summary>
	[ObjectLabel("View", typeof(SettingsView)), SerializeField]
	private SettingsView settingsView;

	/// <summary>
	/// 音量設定周りの制御
	/// </summary>
	[ObjectLabel("音量設定周りの制御コンポーネント", typeof(SettingsVolumeController)), SerializeField]
	private SettingsVolumeController volumeController;

	/// <summary>
	/// クエスト設定の制御
	/// </summary>
	[ObjectLabel("クエスト中設定周りの制御コンポーネント", typeof(SettingsQuestController)), SerializeField]
	private SettingsQuestController questSettingController;

	/// <summary>
	/// プッシュ通知設定の制御
	/// </summary>
	[ObjectLabel("プッシュ通知周りの制御コンポーネント", typeof(SettingsPushController)), SerializeField]
	private SettingsPushController pushController;

	/// <summary>
	/// ViewModel
	/// </summary>
	private SettingsViewModel viewModel;

	/// <summary>
	/// 操作
	/// </summary>
	private SettingsCommand command;

	/// <summary>
	/// シーンロード時のイベント発行
	/// </summary>
	public static void SceneLoadEvent()
	{
		SceneManager.IsReadyLoad = true;
	}

	protected override void OnAwake()
	{
		this.viewModel = new SettingsViewModel();
		this.command = new SettingsCommand(viewModel);
		this.settingsView.Init(this.command);
	}

	protected override void OnStart()
	{
		// These bindings must come before command.Init, otherwise the values Init loads would not
		// reach the sliders and switches.
		this.volumeController.Init(this.viewModel);
		this.questSettingController.Init(this.viewModel);
		this.pushController.Init(this.viewModel);
		this.command.Init();

		// Fade-in is allowed only after all initial values are in place.
		SceneManager.IsReadyFadeIn = true;
	}

	protected override void OnEscape()
	{
		command.BackScene();
	}

	/// <summary>
	/// Runs when the scene is destroyed.
	/// </summary>
	protected override void OnDestroyed()
	{
		// Packs both assist flags into one integer: routing on adds 1, almighty on adds 2, so both
		// on gives 3 and both off gives 0.
		int assistStatus = 0;
		if (this.viewModel.RoutingAssist.Value.Value)
		{
			assistStatus |= 1;
		}

		if (this.viewModel.AlmightyAssist.Value.Value)
		{
			assistStatus |= 2;
		}

		QuestAssistManager.SaveAssistStatus(assistStatus);

		// Stores the graphic flag as 1 or 0, matching the greater-than-zero check used when
		// loading.
		PlayerPrefsUtil.SetInt(PrefKey.QUEST_GRAPHIC_SETTING, viewModel.GraphicSetting.Value.Value ? 1 : 0);
		PlayerPrefsUtil.Save();
	}
}
