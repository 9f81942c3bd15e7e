/*
 * Counts a label up from zero to a target over a short time, with a tick sound at each change and
 * a finish sound plus callback at the end. StartCountUp resets the label and computes the
 * duration, then arms the count only after the given delay through TimeManager. Update advances
 * the count while it is above zero.
 */
using UnityEngine;
using System;
using Jalvezo.Common;

/// <summary>
/// マナの数値をカウントするエフェクトを制御するクラス
/// </summary>
public class QuestUIManaCountEffect : AnimationEffectBaseContorller
{
	[SerializeField]
	[ObjectLabel("数字のラベル", typeof(UILabel))]
	private UILabel label;

	// 表示するカウント数値 
	private int count = 0;

	private int lastCount;

	// ゼロからカウントが終了するまでの時間 
	private float countTime;

	// デルタ 
	private float deltaTime = 0;

	// カウント終了時のイベント 
	private System.Action endEvent;

	// 表示最短時間 
	private static readonly float CountTimeMin = 0.5f;
	// 表示最長時間 
	private static readonly float CountTimeMax = 1f;

	/// <summary>
	/// カウントアップを開始する
	/// </summary>
	/// <param name="count">カウント数。</param>
	/// <param name="delay">指定時間後にカウント開始。</param>
	/// <param name="endEvent">終了イベント。</param>
	public void StartCountUp(int count, float delay, System.Action endEvent)
	{
		this.deltaTime = 0;
		this.endEvent = endEvent;

		this.label.text = "0";
		this.lastCount = 0;
		// Duration is 0.5 s plus 0.1 s per full ten counts, capped at 1 s. Count 37 gives 0.5 +
		// 0.1*3 = 0.8 s; count 80 gives 1.3, capped to 1.
		this.countTime = Mathf.Min(CountTimeMax, CountTimeMin + (0.1f * (count / 10)));
		TimeManager.Instance.Add(delay, () => {
			this.count = count;
		});
	}

	// 更新 
	void Update()
	{
		// A count of zero or less means idle, so a zero target never finishes or fires endEvent.
		if (count > 0)
		{
			deltaTime += Time.deltaTime;

			float rate = Mathf.Min(1, deltaTime / countTime);

			// Truncation means the label can skip values on long frames and reaches the target
			// only once rate hits 1.
			int newCount = (int)(count * rate);

			if (this.lastCount != newCount)
			{
				this.lastCount = newCount;
				this.label.text = newCount.ToString();

				if (newCount == count)
				{
					// Puts the component back to idle before the callback and finish sound run.
					count = 0;

					if (this.endEvent != null)
					{
						this.endEvent();
					}

					SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayChainCountFinish);
				}
				else 
				{
					SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayChainCount);
				}
			}
		}
	}
}
