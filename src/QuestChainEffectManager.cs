/*
 * Plays the result presentation at the end of a quest chain: sounds, a total attack-rate effect,
 * an optional bonus label and per-character effects. Start serves chains with panel and chain
 * counts, and StartAuto serves the auto path, which shows only the attack rate. Both store their
 * arguments in fields that the private play methods read, so the fields are set before playing.
 * The end callback is passed on to the total attack-rate effect, and is called directly only when
 * Start skips the presentation.
 */
using UnityEngine;
using System;
using Jalvezo.Common;

public class QuestChainEffectManager
{
		QuestUnitCtrl unitController;
		QuestUICtrl uiController;
		int panelCount;
		int chainCount;
		float attackRate;
		Action endEvent;

		public QuestChainEffectManager (QuestUnitCtrl unitController, QuestUICtrl uiController)
		{
				this.unitController = unitController;
				this.uiController = uiController;
		}

		/// <summary>
		/// Spawn position given to both total attack-rate effects.
		/// </summary>
		static readonly Vector3 attackRateEffectPositon = new Vector3 (0f, 200f, 0f);

		/// <summary>
		/// Seconds between the first and second tier sounds in PlaySound.
		/// </summary>
		static readonly float secondSoundEventDelay = 1.3f;

		/// <summary>
		/// Starts this instance.
		/// </summary>
		public void Start (int panelCount, int chainCount, float attackRate, Action endEvent)
		{
				this.panelCount = panelCount;
				this.chainCount = chainCount;
				this.endEvent = endEvent;
				this.attackRate = attackRate;

				// Only zero panels with exactly one chain skips the presentation and calls the
				// callback at once; zero panels with two chains still plays it.
				if (panelCount == 0 && chainCount == 1) {
						endEvent ();
				} else {
						PlayEffect ();
				}
		}

		public void StartAuto (float attackRate, Action endEvent)
		{
				// Panel and chain counts keep their previous values here, since the auto effect is
				// given only the attack rate.
				this.endEvent = endEvent;
				this.attackRate = attackRate;

				PlayEventAuto ();
		}

		void PlayEffect ()
		{
				PlaySound ();
				// endEvent goes to the effect rather than being called here.
				var totalAttackRateEffectObj = QuestEffectManager.Instance.UITotalAttackRateEffect (uiController.MainContainer.gameObject, attackRateEffectPositon, attackRate, endEvent);
				totalAttackRateEffectObj.GetComponent<PuzzleResultEffectController> ().SetValue (panelCount, chainCount, attackRate);

				// The label shows the rate as a truncated percentage, so 0.125 becomes "+12".
				if (0f < QuestDamageManager.Instance.ChainAutoSkillChainRate) {
						var attackRateBonusEffectObj = QuestEffectManager.Instance.UIAttackRateBonusEffect (uiController.MainContainer.gameObject, Vector3.zero);
						var ratePer = QuestDamageManager.Instance.ChainAutoSkillChainRate * 100f;
						attackRateBonusEffectObj.GetComponent<LabelEffectController> ().Text = "+" + ((int)ratePer);
				}

				foreach (var item in unitController.CharacterUnits) {
						// Units not ready to attack get no result effect.
						if (!item.IsReadyToAttack) {
								continue;
						}
						QuestEffectManager.Instance.CharacterResultEffect (item, attackRate);
				}
		}

		void PlayEventAuto ()
		{
				string autoSkillResultSeId = null;
				// Plays a single sound, the one PlaySound uses as its second event for the same
				// tier.
				switch (QuestChainManager.GetEffectRateByTotalAttackRate (this.attackRate)) {
				case QuestChainManager.EffectRate.Weak:
						autoSkillResultSeId = SoundEvents.Se.Quest.Common.PlayChainResult2;
						break;
				case QuestChainManager.EffectRate.Normal:
						autoSkillResultSeId = SoundEvents.Se.Quest.Common.PlayChainResult3;
						break;
				case QuestChainManager.EffectRate.Strong:
						autoSkillResultSeId = SoundEvents.Se.Quest.Common.PlayChainResult4;
						break;
				default:
						autoSkillResultSeId = SoundEvents.Se.Quest.Common.PlayChainResult5;
						break;
				}
				SoundManager.Instance.PostEvent (autoSkillResultSeId);

				var totalAttackRateEffectObj = QuestEffectManager.Instance.UIAutoTotalAttackRateEffect (uiController.MainContainer.gameObject, attackRateEffectPositon, attackRate, endEvent);
				totalAttackRateEffectObj.GetComponent<PuzzleResultEffectController> ().SetValue (attackRate);
		}

		void PlaySound ()
		{
				SoundManager.Instance.PostEvent (SoundEvents.Se.Quest.Common.PlayChainResult);

				string firstEvent = null;
				string secondEvent = null;
				switch (QuestChainManager.GetEffectRateByTotalAttackRate (this.attackRate)) {
				case QuestChainManager.EffectRate.Weak:
						firstEvent = SoundEvents.Se.Quest.Common.PlayChainResult1;
						secondEvent = SoundEvents.Se.Quest.Common.PlayChainResult2;
						break;
				case QuestChainManager.EffectRate.Normal:
						firstEvent = SoundEvents.Se.Quest.Common.PlayChainResult2;
						secondEvent = SoundEvents.Se.Quest.Common.PlayChainResult3;
						break;
				case QuestChainManager.EffectRate.Strong:
						firstEvent = SoundEvents.Se.Quest.Common.PlayChainResult3;
						secondEvent = SoundEvents.Se.Quest.Common.PlayChainResult4;
						break;
				default:
						firstEvent = SoundEvents.Se.Quest.Common.PlayChainResult4;
						secondEvent = SoundEvents.Se.Quest.Common.PlayChainResult5;
						break;
				}
				SoundManager.Instance.PostEvent (firstEvent);
				// The lambda captures secondEvent and posts it 1.3 seconds after the first sound.
				TimeManager.Instance.Add (secondSoundEventDelay, () => SoundManager.Instance.PostEvent (secondEvent));
		}
}
