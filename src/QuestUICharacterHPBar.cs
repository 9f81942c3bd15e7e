/*
 * Drives the player's quest HP bar from the shared battle info with two stacked sliders: the main
 * slider is capped at the unbuffed share of total HP, and the extra slider shows the full value.
 * Any skill-granted HP therefore shows as a separate segment. Initialize must run first, since
 * Update does nothing until the battle info is set. Each frame Update passes the current HP to the
 * base class and, when that reports a change, refreshes the label from the animated bar value and
 * tracks a low-HP warning state.
 */
using Jalvezo.Common;
using UnityEngine;

public class QuestUICharacterHPBar : HpBarTransitionBase
{
	private static readonly float HpDangerBorder = 0.15f;

	private QuestDamageManager.QuestBattleInfo battleInfo;

	[SerializeField]
	[ObjectLabel("最大HPラベル", typeof(UILabel))]
	private UILabel masterHPLabel;

	[SerializeField]
	[ObjectLabel("現在HPラベル", typeof(UILabel))]
	private UILabel currentHPLabel;

	[SerializeField]
	[ObjectLabel("スキル効果分のHPバー表示用スライダー", typeof(UISlider))]
	protected UISlider exSlider;

	private int viewHp;

	private bool isDanger;

	private float baseHpRatio;

	private static readonly Color ExHpBarColor = new Color(0f, 1f, 0.2f);

	public void Initialize()
	{
		battleInfo = QuestDamageManager.Instance.BattleInfo;
		masterHPLabel.text = battleInfo.TotalHP.ToString();
		currentHPLabel.text = battleInfo.CurrentHP.ToString();
		// With BaseHp 800 and TotalHP 1000 the base share is 0.8; with no buff the whole bar
		// counts as base.
		baseHpRatio = ((battleInfo.BuffHp == 0) ? 1f : ((float)battleInfo.BaseHp / (float)battleInfo.TotalHP));
		slider.value = baseHpRatio;
		exSlider.value = 1f;
		maxHp = battleInfo.TotalHP;
		currentHp = battleInfo.CurrentHP;
		defaultPosion = base.transform.localPosition;
		viewHp = currentHp;
		isDanger = false;
		UpdateHpBarColor(Color.white);
	}

	protected void UpdateHpLabel(int hp = -1)
	{
		// The default -1 derives the shown number from the animated ratio, truncated: TotalHP 1000
		// at 0.4567 shows 456.
		viewHp = ((hp >= 0) ? hp : ((int)((float)(int)battleInfo.TotalHP * viewHpValue)));
		currentHPLabel.text = viewHp.ToString();
	}

	protected override void UpdateHpBar()
	{
		exSlider.value = viewHpValue;
		// At 0.9 with a base share of 0.8, the extra bar reaches 0.9 and the main bar stops at
		// 0.8, leaving a 0.1 buff segment.
		slider.value = ((viewHpValue > baseHpRatio) ? baseHpRatio : viewHpValue);
	}

	protected override void UpdateHpBarColor(Color color)
	{
		slider.foregroundWidget.color = color;
		// Only the default white colour gives the extra bar its green buff tint; any other colour
		// covers both bars.
		if (color == Color.white)
		{
			exSlider.foregroundWidget.color = ExHpBarColor;
		}
		else
		{
			exSlider.foregroundWidget.color = color;
		}
	}

	private void Update()
	{
		if (!(battleInfo != null))
		{
			return;
		}
		if (UpdateHp(battleInfo.CurrentHP))
		{
			UpdateHpLabel();
			float remainValue = battleInfo.RemainValue;
			if (!isDanger)
			{
				if (remainValue <= HpDangerBorder)
				{
					isDanger = true;
					// The warning sound plays once on entering the 15% range, and not when HP is
					// exactly zero.
					if (remainValue != 0f)
					{
						SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayHpDanger);
					}
				}
			}
			else if (remainValue > HpDangerBorder)
			{
				isDanger = false;
			}
		}
		else if (viewHp != currentHp)
		{
			// Without an animated change, the label snaps to the exact HP if it lags behind.
			UpdateHpLabel(currentHp);
		}
	}
}
