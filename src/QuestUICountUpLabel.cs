/*
 * Animates a number label counting toward a running total, optionally with a coin counting sound,
 * and can pulse the label's scale. Add raises the target and fixes a per-frame step. Update adds
 * that step each frame until the target is reached, then snaps the label to the target and posts
 * the sound stop event. Set changes the target and the label at once, with no animation.
 */
using Jalvezo.Common;
using UnityEngine;

public class QuestUICountUpLabel : MonoBehaviour
{
	[SerializeField]
	private UILabel label;

	[SerializeField]
	private float addTime = 2f;

	private int toNum;

	private float addValue;

	private float currentValue;

	private bool isCountUp;

	private bool isPlaySound;

	private TransitionManager.PwTransition transition;

	public static readonly Vector3 PopScale = new Vector3(1.15f, 1.15f, 1.15f);

	public static readonly float TransitionTime = 0.1f;

	public UILabel Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public void Initialize()
	{
		label.text = "0";
		toNum = 0;
	}

	public void Add(int addNum, bool isPlaySound = false)
	{
		if (addNum != 0)
		{
			toNum += addNum;
			// The step depends on this frame's deltaTime: adding 500 with addTime 2 at deltaTime
			// 0.02 gives 500/2/250/0.02 = 50 per frame, so the count ends in about ten frames.
			addValue = (float)addNum / addTime / 250f / Time.deltaTime;
			isCountUp = true;
			// The start event is posted only when no counting sound is already flagged, so
			// repeated Adds do not restart it.
			if (!this.isPlaySound && isPlaySound)
			{
				this.isPlaySound = isPlaySound;
				SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Enemy.PlayCoinCount);
			}
		}
	}

	public void Set(int addNum)
	{
		toNum += addNum;
		label.text = toNum.ToString();
	}

	public void PopLabel()
	{
		// Any running scale tween is skipped first, so the new pop always starts from the enlarged
		// scale.
		if (transition != null)
		{
			transition.Skip();
			transition = null;
		}
		label.gameObject.transform.localScale = PopScale;
		transition = TransitionManager.Instance.ScaleTo(label.gameObject, Vector3.one, TransitionTime, delegate
		{
			transition = null;
		});
	}

	private void Awake()
	{
		Initialize();
	}

	private void Update()
	{
		if (isCountUp)
		{
			currentValue += addValue;
			label.text = ((int)currentValue).ToString();
			// Overshoot is clamped, so the label always ends exactly on the target.
			if ((float)toNum <= currentValue)
			{
				label.text = toNum.ToString();
				currentValue = toNum;
				isCountUp = false;
				if (isPlaySound)
				{
					SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Enemy.StopCoinCount);
					isPlaySound = false;
				}
			}
		}
		else if (isPlaySound)
		{
			// When no count-up is running but a sound is still flagged, a force-stop event is sent
			// instead.
			SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Enemy.ForceStopCoinCount);
			isPlaySound = false;
		}
	}
}
