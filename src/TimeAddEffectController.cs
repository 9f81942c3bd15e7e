using System;
using UnityEngine;

/// <summary>
/// Shows the seconds added to the operation time ("+1.5") and ends after a short time.
/// </summary>
public class TimeAddEffectController : MonoBehaviour
{
	private static readonly float LifeTime = 1f;

	[SerializeField]
	private UILabel label;

	private Action endHandler;
	private float elapsed;
	private bool isPlaying;

	public void Init(float value, Action endHandler)
	{
		label.text = "+" + value.ToString("0.#");
		this.endHandler = endHandler;
		this.elapsed = 0f;
		this.isPlaying = true;
	}

	void Update()
	{
		if (!isPlaying)
			return;
		elapsed += Time.deltaTime;
		if (elapsed < LifeTime)
			return;
		isPlaying = false;
		if (endHandler != null)
			endHandler();
	}
}
