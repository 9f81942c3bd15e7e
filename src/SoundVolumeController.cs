/*
 * Links one UISlider to one SoundManager volume type. Buttons and drags move the slider within 0
 * to 1 and apply the volume at 0 to 100 through TurnVolumeTemporary. Save applies the final slider
 * value through TurnVolume. The + and - buttons clamp at 1 and 0, and they skip both the update
 * and the test sound when a clamp leaves the value unchanged: with a step of 0.1, 0.95 becomes
 * 1.05 and is clamped to 1.0.
 */
using UnityEngine;
using System;

/// <summary>
/// サウンドの音量調整を管理するコントローラ
/// </summary>
public class SoundVolumeController : MonoBehaviour
{
	/// <summary>一回の音量変化量割合</summary>
	public static readonly float ChangeVolumeValue = SettingsCommand.ChangeVolumeValue;

	/// <summary>音量調整バー</summary>
	[ObjectLabel("音量調整バー", typeof(UISlider))]
	[SerializeField] protected UISlider volumeSlider;
	
	/// <summary>音の種類</summary>
	[EnumLabel("音の種類", typeof(SoundManager.SoundType))]
	[SerializeField] protected SoundManager.SoundType type;

	/// <summary>テストサウンド再生用コールバック</summary>
	public Action TestSoundEvent { get; set; }

	/// <summary>音量調整の初期化</summary>
	public void Init(float value)
	{
		// Takes a value in the slider's 0 to 1 range and only sets the slider.
		volumeSlider.value = value;
	}

	/// <summary>+ボタンを押したとき</summary>
	public void OnClickAdd()
	{
		// 値を変位させる
		float value = volumeSlider.value + ChangeVolumeValue;
		// 丸める
		value = value > 1.0f ? 1.0f : value;
		// 値が変わるとき
		if (value != volumeSlider.value)
		{
			// バーの値を変更させる
			volumeSlider.value = value;
			// 音量を変更する
			ChangeVolumeTemporary();
			// テストサウンドコールバックがあるとき
			if (TestSoundEvent != null) TestSoundEvent.Invoke();
		}
	}

	/// <summary>-ボタンを押したとき</summary>
	public void OnClickSub()
	{
		// 値を変位させる
		float value = volumeSlider.value - ChangeVolumeValue;
		// 丸める
		value = value < 0.0f ? 0.0f : value;
		// 値が変更したとき
		if (value != volumeSlider.value)
		{
			// バーを変更する
			volumeSlider.value = value;
			// 音量を変更する
			ChangeVolumeTemporary();
			// テストサウンドコールバックがあるとき
			if (TestSoundEvent != null) TestSoundEvent.Invoke();
		}
	}

	/// <summary>スライダをドラックしたとき</summary>
	/// <param name="volume">スライダの値</param>
	public void OnDragSlider(float volume)
	{
		// スライダの値が変更したとき
		if (volume != volumeSlider.value)
		{
			// スライダの値を変更する
			volumeSlider.value = volume;
			// 音量を変更する
			ChangeVolumeTemporary();
		}
	}

	/// <summary>スライダのドラッグを離したとき</summary>
	public void OnReleaseSlider()
	{
		// 音量を変更する
		ChangeVolumeTemporary();
		// テストサウンドコールバックがあるとき
		if (TestSoundEvent != null) TestSoundEvent.Invoke();
	}

	/// <summary>各バーの状態で音量を変更します</summary>
	public void Save()
	{
		// Unlike the button and drag handlers, which call TurnVolumeTemporary, Save goes through
		// TurnVolume with the current slider value.
		ChangeVolume();
	}

	/// <summary>音量の変更を行う</summary>
	protected void ChangeVolume()
	{
		// A slider value of 0.8 becomes volume 80, the inverse of the division in the popup's
		// Init.
		SoundManager.Instance.TurnVolume(type, volumeSlider.value*100.0f);
	}

	/// <summary>内部データのみ書き換え音量を変更する</summary>
	protected void ChangeVolumeTemporary()
	{ 
		SoundManager.Instance.TurnVolumeTemporary(type, volumeSlider.value*100.0f);
	}
}
