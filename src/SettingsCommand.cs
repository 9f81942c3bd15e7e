/*
 * Turns settings-screen actions into view-model changes, sound manager calls, scene changes and
 * server requests. Volumes live in the view model on a 0 to 1 scale, while the sound manager uses
 * 0 to 100, so Init divides by 100 and the private setters multiply back. A slider drag goes
 * through the Change methods, which apply a temporary volume, and the matching Fix method then
 * commits it. The plus and minus buttons step by ChangeVolumeValue and commit at once. Init writes
 * stored values into the view model, so handlers bound to it beforehand receive them.
 */
using System;
using System.Collections.Generic;

using Jackpot;

using Peldaria;

using Jalvezo.Common;
using SoundEvents = Jalvezo.Common.SoundEvents;

using UnityEngine;

/// <summary>
/// 設定画面の操作を司る
/// </summary>
public class SettingsCommand
{
	/// <summary>
	/// Shared with the scene controller and the bound sub-controllers; every state change here
	/// flows to them through its bindable values.
	/// </summary>
	private SettingsViewModel viewModel;

	/// <summary>
	/// 音量を変更する際のスライダー処理
	/// </summary>
	public static readonly float ChangeVolumeValue = 0.1f;

	/// <summary>
	/// Initializes a new instance of the SettingsCommand class.
	/// </summary>
	/// <param name="viewModel">ViewModel</param>
	public SettingsCommand(SettingsViewModel viewModel)
	{
		this.viewModel = viewModel;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init()
	{
		// Maps the manager's 0 to 100 volume onto the slider range, for example a stored 80
		// becomes 0.8.
		viewModel.BgmVolume.Value = SoundManager.Instance.VolumeBgm / 100f;
		viewModel.SeVolume.Value = SoundManager.Instance.VolumeSe / 100f;
		viewModel.VoiceVolume.Value = SoundManager.Instance.VolumeVox / 100f;

		// Defaults to 1 when nothing is stored, so official notifications start enabled; any
		// nonzero stored int reads as true.
		viewModel.PushOfficial.Value
		        = Convert.ToBoolean(PlayerPrefsUtil.GetInt(PrefKey.SETTINGS_PUSH_OFFICIAL, 1));

		// The routing and almighty flags are both read from this one loaded status value.
		int assistStatus = QuestAssistManager.LoadAssistStatus();
		viewModel.RoutingAssist.Value =
		    QuestAssistManager.IsEnableAssist(assistStatus, QuestAssistManager.AssistType.Routing);
		viewModel.AlmightyAssist.Value =
		    QuestAssistManager.IsEnableAssist(assistStatus, QuestAssistManager.AssistType.Almighty);
		// Any positive stored value turns the graphic option on; a missing key falls back to 0,
		// which means off.
		viewModel.GraphicSetting.Value = PlayerPrefsUtil.GetInt(PrefKey.QUEST_GRAPHIC_SETTING, 0) > 0;
	}

	/// <summary>
	/// サウンド音量を変更する
	/// </summary>
	/// <param name="volume">音量</param>
	public void ChangeVolumeBGM(float volume)
	{
		// Skips the sound call when the slider reports the value the view model already holds.
		if (viewModel.BgmVolume.Value != volume)
		{
			viewModel.BgmVolume.Value = volume;

			// Applies the volume only temporarily while dragging; FixVolumeBGM makes it final.
			this.SetVolumeTemporary(SoundManager.SoundType.Bgm, viewModel.BgmVolume.Value);
		}
	}

	/// <summary>
	/// Commits whatever volume the last drag left in the view model.
	/// </summary>
	public void FixVolumeBGM()
	{
		this.SetVolume(SoundManager.SoundType.Bgm, viewModel.BgmVolume.Value);
	}

	/// <summary>
	/// サウンド音量を上げる
	/// </summary>
	public void AddVolumeBGM()
	{
		// Steps up by 0.1 and clamps at 1, for example 0.95 becomes 1.05 and is stored as 1.
		var volume = viewModel.BgmVolume.Value + ChangeVolumeValue;
		viewModel.BgmVolume.Value = volume > 1f ? 1f : volume;

		this.SetVolume(SoundManager.SoundType.Bgm, viewModel.BgmVolume.Value);
	}

	/// <summary>
	/// サウンド音量を下げる
	/// </summary>
	public void SubVolumeBGM()
	{
		// Steps down by 0.1 and clamps at 0, for example 0.05 becomes 0.
		var volume = viewModel.BgmVolume.Value - ChangeVolumeValue;
		viewModel.BgmVolume.Value = volume < 0f ? 0f : volume;

		this.SetVolume(SoundManager.SoundType.Bgm, viewModel.BgmVolume.Value);
	}

	/// <summary>
	/// 効果音音量を変更する
	/// </summary>
	/// <param name="volume">音量</param>
	public void ChangeVolumeSE(float volume)
	{
		if (viewModel.SeVolume.Value != volume)
		{
			viewModel.SeVolume.Value = volume;

			this.SetVolumeTemporary(SoundManager.SoundType.Se, viewModel.SeVolume.Value);
		}
	}

	public void FixVolumeSE()
	{
		this.SetVolume(SoundManager.SoundType.Se, viewModel.SeVolume.Value);
	}

	/// <summary>
	/// 効果音音量を上げる
	/// </summary>
	public void AddVolumeSE()
	{
		var volume = viewModel.SeVolume.Value + ChangeVolumeValue;
		viewModel.SeVolume.Value = volume > 1f ? 1f : volume;

		this.SetVolume(SoundManager.SoundType.Se, viewModel.SeVolume.Value);
	}

	/// <summary>
	/// 効果音音量を下げる
	/// </summary>
	public void SubVolumeSE()
	{
		var volume = viewModel.SeVolume.Value - ChangeVolumeValue;
		viewModel.SeVolume.Value = volume < 0f ? 0f : volume;

		this.SetVolume(SoundManager.SoundType.Se, viewModel.SeVolume.Value);
	}

	/// <summary>
	/// ボイス音量を変更する
	/// </summary>
	/// <param name="volume">音量</param>
	public void ChangeVolumeVoice(float volume)
	{
		if (viewModel.VoiceVolume.Value != volume)
		{
			viewModel.VoiceVolume.Value = volume;

			this.SetVolumeTemporary(SoundManager.SoundType.Voice, viewModel.VoiceVolume.Value);
		}
	}

	public void FixVolumeVoice()
	{
		this.SetVolume(SoundManager.SoundType.Voice, viewModel.VoiceVolume.Value);
	}

	/// <summary>
	/// ボイス音量を上げる
	/// </summary>
	public void AddVolumeVoice()
	{
		var volume = viewModel.VoiceVolume.Value + ChangeVolumeValue;
		viewModel.VoiceVolume.Value = volume > 1f ? 1f : volume;

		this.SetVolume(SoundManager.SoundType.Voice, viewModel.VoiceVolume.Value);
	}

	/// <summary>
	/// ボイス音量を下げる
	/// </summary>
	public void SubVolumeVoice()
	{
		var volume = viewModel.VoiceVolume.Value - ChangeVolumeValue;
		viewModel.VoiceVolume.Value = volume < 0f ? 0f : volume;

		this.SetVolume(SoundManager.SoundType.Voice, viewModel.VoiceVolume.Value);
	}

	/// <summary>
	/// 簡易ルートの限定状態を更新
	/// </summary>
	public void UpdateRoutingAssist()
	{
		// Reads the inner value of the nullable flag, so Init must have filled it before any
		// toggle runs.
		viewModel.RoutingAssist.Value = !viewModel.RoutingAssist.Value.Value;
	}

	/// <summary>
	/// オールマイティの範囲表示状態を更新
	/// </summary>
	public void UpdateAlmightyAssist()
	{
		viewModel.AlmightyAssist.Value = !viewModel.AlmightyAssist.Value.Value;
	}

	/// <summary>
	/// グラフィックの状態を更新
	/// </summary>
	public void UpdateGraphicSetting()
	{
		viewModel.GraphicSetting.Value = !viewModel.GraphicSetting.Value.Value;
	}

	/// <summary>
	/// 運営からの通知の許可状態を更新
	/// </summary>
	public void UpdatePushOfficial()
	{
		viewModel.PushOfficial.Value = !viewModel.PushOfficial.Value.Value;
	}

	/// <summary>
	/// ダウンロード画面に遷移
	/// </summary>
	public void GotoDownloadScene()
	{
		// The No button only closes the popup. The Yes button closes it and then opens the
		// download scene.
		CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Setting.WarningDownloadData),
		                          new PopupButton(DictionaryKeys.Common.No, () => CommonPopup.Instance.Close()),
		                          new PopupButton(DictionaryKeys.Common.Yes, () =>
		{
			CommonPopup.Instance.Close();
			// Asks the download scene to run its All phase, passing 0 as the second argument.
			var param = DownloadSceneController.CreateParams(DownloadSceneController.ScenePhase.All, 0);
			SceneManager.GotoScene(SceneName.Download, param);
		}));
	}

	public void BackScene()
	{
		SceneManager.GotoSceneWithMenuSet(SceneName.Menu, null);
	}

	public void UpdateServerSettings()
	{
		// Only the information push flag comes from the screen; the league, stamina and friend
		// pushes are always sent as false.
		var requestDic = new Dictionary<string, object>
		{
			{ "language", User.Instance.Language },
			{ "push_enable_information", viewModel.PushOfficial.Value },
			{ "push_enable_league", false },
			{ "push_enable_stamina", false },
			{ "push_enable_friend", false }
		};

		// The response callback does nothing, so no local state changes once the server replies.
		ApiRequest.Call<PersonUpdateSettingResponse>(requestDic, response => { }, isBackend: true);
	}

	/// <summary>
	/// データ連携ポップアップを開く
	/// </summary>
	public void OpenDataLinkPopup()
	{
		// The result of the login popup is ignored here.
		DataLinkUIManager.Instance.OpenLoginPopup(result => { });
	}

	private void SetVolume(SoundManager.SoundType type, float value)
	{
		// Converts back to the manager's 0 to 100 scale, for example 0.3 becomes 30.
		SoundManager.Instance.TurnVolume(type, value * 100f);
	}

	private void SetVolumeTemporary(SoundManager.SoundType type, float value)
	{
		SoundManager.Instance.TurnVolumeTemporary(type, value * 100f);
	}
}
