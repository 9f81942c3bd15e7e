using UnityEngine;

/// <summary>
/// 音量設定周りを担当する
/// </summary>
public class SettingsVolumeController : MonoBehaviour
{
	/// <summary>
	/// BGMの音量スライダー
	/// </summary>
	[ObjectLabel("BGM音量調整バー", typeof(UISlider)), SerializeField]
	private UISlider bgmSlider;

	/// <summary>
	/// SEの音量スライダー
	/// </summary>
	[ObjectLabel("SE音量調整バー", typeof(UISlider)), SerializeField]
	private UISlider seSlider;

	/// <summary>
	/// VOXの音量スライダー
	/// </summary>
	[ObjectLabel("ボイス音量調整バー", typeof(UISlider)), SerializeField]
	private UISlider voiceSlider;

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="viewModel">ViewModel</param>
	public void Init(SettingsViewModel viewModel)
	{
		// Syncs the sliders with the model; a slider's own change event goes back through
		// SettingsCommand, where the equality check stops the loop.
		viewModel.BgmVolume.Bind(ChangeVolumeBGM);
		viewModel.SeVolume.Bind(ChangeVolumeSE);
		viewModel.VoiceVolume.Bind(ChangeVolumeVoice);
	}

	/// <summary>
	/// BGM音量を変更する
	/// </summary>
	/// <param name="sender">sender</param>
	/// <param name="e">パラメータ</param>
	private void ChangeVolumeBGM(object sender, Jackpot.PropertyChangedEventArgs<float> e)
	{
		// NGUI slider values use 0–1, the same scale as the view model.
		this.bgmSlider.value = e.NewValue;
	}

	/// <summary>
	/// SE音量を変更する
	/// </summary>
	/// <param name="sender">sender</param>
	/// <param name="e">パラメータ</param>
	private void ChangeVolumeSE(object sender, Jackpot.PropertyChangedEventArgs<float> e)
	{
		this.seSlider.value = e.NewValue;
	}

	/// <summary>
	/// ボイス音量を変更する
	/// </summary>
	/// <param name="sender">sender</param>
	/// <param name="e">パラメータ</param>
	private void ChangeVolumeVoice(object sender, Jackpot.PropertyChangedEventArgs<float> e)
	{
		this.voiceSlider.value = e.NewValue;
	}
}
