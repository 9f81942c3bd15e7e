/*
 * Plays the shop's welcome sequence: the girl's animation starts at once, TimeManager plays the
 * greeting voice after 0.38 seconds, and it opens the speech balloon after 0.7 seconds.
 */
using UnityEngine;
using Jalvezo.Common;

public class ShopEffectView : MonoBehaviour
{
		private const string AnimatorStartTriggerKey = "Start";
		private const float StartWalcomeDelayTime = 0.2f;
		private const float StartBalloonDelayTime = 0.7f;
		private const float BalloonTransitionSec = 0.25f;
		private const float GirlVoiceDelayTime = 0.38f;

		[SerializeField]
		private Balloon balloon;
		[SerializeField]
		private Animator girlAnimator;

		public void StartWelcomeEffect () {
				this.girlAnimator.SetTrigger (AnimatorStartTriggerKey);
				TimeManager.Instance.Add (StartBalloonDelayTime, this.StartBalloonEffect);
				TimeManager.Instance.Add (GirlVoiceDelayTime, () => SoundManager.Instance.PostEvent (SoundEvents.Voice.ShopGirl.PlayGreeting));
		}

		private void StartBalloonEffect () {
				// The transition time is set before Open, so the balloon opens over 0.25 seconds.
				this.balloon.TransitionTime = BalloonTransitionSec;
				this.balloon.Open ();
		}
}
