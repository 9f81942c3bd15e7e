using UnityEngine;

/// <summary>
/// 設定画面内の操作制御
/// </summary>
public class SettingsView : MonoBehaviour
{
	/// <summary>
	/// 操作
	/// </summary>
	private SettingsCommand command;

	/// <summary>
	/// シーンの初期化
	/// </summary>
	/// <param name="command">操作</param>
	public void Init(SettingsCommand command)
	{
		// Must be called before any UI event arrives, since every handler below dereferences the
		// command.
		this.command = command;
	}

	/// <summary>
	/// データ連携がタップされた
	/// </summary>
	public void OnClickDataLink()
	{
		command.OpenDataLinkPopup();
	}

	/// <summary>
	/// BGM音量バーの変更
	/// </summary>
	/// <param name="value">変更値</param>
	public void OnValueChangeBGM(float value)
	{
		// Called continuously while the slider moves; the volume is only committed by
		// OnFixVolumeBGM.
		command.ChangeVolumeBGM(value);
	}

	/// <summary>
	/// BGM音量バーを音量を固定する
	/// </summary>
	public void OnFixVolumeBGM()
	{
		// Wired to the end of a BGM slider drag so the temporary volume is saved.
		command.FixVolumeBGM();
	}

	/// <summary>
	/// BGM音量を+
	/// </summary>
	public void OnAddVolumeBGM()
	{
		command.AddVolumeBGM();
	}

	/// <summary>
	/// BGM音量を-
	/// </summary>
	public void OnSubVolumeBGM()
	{
		command.SubVolumeBGM();
	}

	/// <summary>
	/// SE音量バーの変更
	/// </summary>
	/// <param name="value">変更値</param>
	public void OnValueChangeSE(float value)
	{
		// Called continuously while the SE slider moves; OnFixVolumeSE commits it.
		command.ChangeVolumeSE(value);
	}

	/// <summary>
	/// SE音量バーの音量を固定する
	/// </summary>
	public void OnFixVolumeSE()
	{
		command.FixVolumeSE();
	}

	/// <summary>
	/// SE音量を+
	/// </summary>
	public void OnAddVolumeSE()
	{
		command.AddVolumeSE();
	}

	/// <summary>
	/// SE音量を-
	/// </summary>
	public void OnSubVolumeSE()
	{
		command.SubVolumeSE();
	}

	/// <summary>
	/// ボイス音量バーの変更
	/// </summary>
	/// <param name="value">変更値</param>
	public void OnValueChangeVoice(float value)
	{
		// Called continuously while the voice slider moves; OnFixVolumeVoice commits it.
		command.ChangeVolumeVoice(value);
	}

	/// <summary>
	/// ボイス音量バーの音量を固定する
	/// </summary>
	public void OnFixVolumeVoice()
	{
		command.FixVolumeVoice();
	}

	/// <summary>
	/// ボイス音量を+
	/// </summary>
	public void OnAddVolumeVoice()
	{
		command.AddVolumeVoice();
	}

	/// <summary>
	/// ボイス音量を-
	/// </summary>
	public void OnSubVolumeVoice()
	{
		command.SubVolumeVoice();
	}

	/// <summary>
	/// 簡易ルートの表示ボタンタップ
	/// </summary>
	public void OnClickRoutingAssist()
	{
		command.UpdateRoutingAssist();
	}

	/// <summary>
	/// オールマイティの範囲表示ボタンタップ
	/// </summary>
	public void OnClickAlmightyAssist()
	{
		command.UpdateAlmightyAssist();
	}

	/// <summary>
	/// グラフィック簡易設定ボタンタップ
	/// </summary>
	public void OnClickGraphicSetting()
	{
		command.UpdateGraphicSetting();
	}

	/// <summary>
	/// 運営からのお知らせに関して
	/// </summary>
	public void OnClickPushOfficial()
	{
		command.UpdatePushOfficial();
	}

	/// <summary>
	/// ダウンロードボタンタップ
	/// </summary>
	public void OnClickDownload()
	{
		this.command.GotoDownloadScene();
	}

	/// <summary>
	/// 戻るボタンタップ
	/// </summary>
	public void OnClickBack()
	{
		this.command.BackScene();
	}
}
