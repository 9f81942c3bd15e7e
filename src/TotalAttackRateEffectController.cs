using UnityEngine;

/// <summary>
/// Shows the turn's total attack rate in percent, counting up to it when asked.
/// </summary>
public class TotalAttackRateEffectController : MonoBehaviour
{
	private static readonly float CountUpTime = 0.5f;

	[SerializeField]
	private UILabel label;

	private int rate;
	private float elapsed;
	private bool isCountUp;

	public void SetTotalRate(int percent, bool isCountUp)
	{
		this.rate = percent;
		this.isCountUp = isCountUp;
		this.elapsed = 0f;
		Show(isCountUp ? 0 : percent);
	}

	void Update()
	{
		if (!isCountUp)
			return;
		elapsed += Time.deltaTime;
		if (CountUpTime <= elapsed)
		{
			isCountUp = false;
			Show(rate);
			return;
		}
		Show(Mathf.RoundToInt(rate * (elapsed / CountUpTime)));
	}

	private void Show(int percent)
	{
		label.text = percent + "%";
	}
}
