using System;
using UnityEngine;

/// <summary>
/// A damage number: shows the value, rises a little and ends after a short time.
/// </summary>
public class DamageLabelEffectController : MonoBehaviour
{
	private static readonly float LifeTime = 0.8f;
	private static readonly float RiseSpeed = 40f;

	[SerializeField]
	private UILabel label;

	private Action endHandler;
	private float elapsed;
	private bool isPlaying;

	public void Init(string text, Action endHandler)
	{
		label.text = text;
		this.endHandler = endHandler;
		this.elapsed = 0f;
		this.isPlaying = true;
	}

	void Update()
	{
		if (!isPlaying)
			return;
		elapsed += Time.deltaTime;
		transform.localPosition += new Vector3(0f, RiseSpeed * Time.deltaTime, 0f);
		if (elapsed < LifeTime)
			return;
		isPlaying = false;
		if (endHandler != null)
			endHandler();
	}
}
