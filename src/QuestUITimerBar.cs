/*
 * Drives the time limit display: a main bar, a bonus bar, a panel count label and two effects
 * spawned on demand through QuestEffectManager. The alert and pause effects are each created once,
 * placed at a fixed offset and kept in a field. Repeated Show calls reuse them until Dismiss
 * destroys them and clears the field. Setting a positive panel count makes the label pop by
 * scaling up and back.
 */
using UnityEngine;
using Jalvezo.Common;
using System;

/// <summary>
/// 制限時間を表示するクラス
/// </summary>
public class QuestUITimerBar : MonoBehaviour
{
	[ObjectLabel("残り時間のバー", typeof(UIProgressBar))]
	[SerializeField]
	private UIProgressBar progressBar;

	[SerializeField]
	[ObjectLabel("ボーナス時間のバー", typeof(UIProgressBar))]
	private UIProgressBar bonusProgressBar;

	[ObjectLabel("パネル数表示用ラベル", typeof(UILabel))]
	[SerializeField]
	private UILabel countLabel;

	// アラートエフェクト 
	private GameObject alertEffect = null;

	// 制限時間停止中エフェクト 
	private GameObject pauseEffect = null;

	// 制限時間停止中の表示モーション 
	private static readonly string PauseEffectNormalState = "1070201290_01";

	// 制限時間停止中の制限時間が0になる前の表示モーション 
	private static readonly string PauseEffectAlertState = "1070201290_02";

	// 表示時間 
	private static readonly float TransitionTime = 0.05f;

	// エフェクトのオフセット位置 
	private static readonly Vector3 EffectPositionOffset = new Vector3(129, 0, 0);

	/// <summary>
	/// 制限時間追加エフェクトを表示する
	/// </summary>
	/// <param name="isBonus">ボーナス側か</param>
	public void ShowTimeAddEffect(bool isBonus)
	{
		float currentProgress = isBonus ? this.bonusProgressBar.value : this.progressBar.value;
		// The progress comes from the chosen bar, but the effect is anchored to the main bar's
		// foreground widget in both cases.
		QuestEffectManager.Instance.TimeAddEffect(this.progressBar.foregroundWidget.gameObject, currentProgress);
	}

	/// <summary>
	/// 警告エフェクトを表示する
	/// </summary>
	public void ShowAlertingEffect()
	{
		if (this.alertEffect == null)
		{
			this.alertEffect = QuestEffectManager.Instance.UITimerBarAlertEffect(this.gameObject);
			alertEffect.transform.localPosition = EffectPositionOffset;
		}
	}

	/// <summary>
	/// 警告エフェクトを終了する
	/// </summary>
	public void DismissAlertingEffect()
	{
		if (this.alertEffect != null)
		{
			QuestEffectManager.Instance.Destroy(this.alertEffect);
			this.alertEffect = null;
		}
	}

	/// <summary>
	/// 制限時間中止エフェクトを表示する
	/// </summary>
	public void ShowPauseEffect()
	{
		if (this.pauseEffect == null)
		{
			this.pauseEffect = QuestEffectManager.Instance.UITimerBarStopEffect(this.gameObject);
			pauseEffect.transform.localPosition = EffectPositionOffset;
		}

		// Plays the state on every call, so calling this after ShowPauseAlertingEffect switches
		// the same effect back to the normal motion.
		this.pauseEffect.GetComponent<Animator>().Play(PauseEffectNormalState);
	}

	/// <summary>
	/// 警告モーションで制限時間中止エフェクトを表示する
	/// </summary>
	public void ShowPauseAlertingEffect()
	{
		if (this.pauseEffect == null)
		{
			this.pauseEffect = QuestEffectManager.Instance.UITimerBarStopEffect(this.gameObject);
			pauseEffect.transform.localPosition = EffectPositionOffset;
		}

		this.pauseEffect.GetComponent<Animator>().Play(PauseEffectAlertState);
	}

	/// <summary>
	/// 制限時間中止エフェクトを終了する
	/// </summary>
	public void DismissPauseEffect()
	{
		if (this.pauseEffect != null)
		{
			QuestEffectManager.Instance.Destroy(this.pauseEffect);
			this.pauseEffect = null;
		}
	}

	/// <summary>
	/// プログレスバーの値を設定する
	/// </summary>
	/// <param name="value">値。</param>
	public void SetProgressValue(float value)
	{
		this.progressBar.value = value;
	}

	/// <summary>
	/// ボーナスプログレスバーの値を設定する
	/// </summary>
	/// <param name="value">値</param>
	public void SetBonusProgressValue(float value)
	{
		this.bonusProgressBar.value = value;
	}

	/// <summary>
	/// パネル数を設定する
	/// </summary>
	/// <param name="value">値</param>
	public void SetPanelCount(int value)
	{
		// Zero or negative counts blank the label and skip the pop animation.
		if (value <= 0)
		{
			this.countLabel.text = null;
		}
		else
		{
			this.countLabel.text = value.ToString();

			// Scales up to LabelScaleSize, then back to one in the completion callback, each step
			// taking 0.05 s; any exception from the second step is caught and ignored.
			TransitionManager.Instance.ScaleTo(this.countLabel.gameObject, QuestConstantManager.LabelScaleSize, TransitionTime, 
				delegate() {
					try{
						TransitionManager.Instance.ScaleTo(this.countLabel.gameObject, Vector3.one, TransitionTime, null);
					}
					catch(Exception)
					{
					}
            });
		}
	}
}
