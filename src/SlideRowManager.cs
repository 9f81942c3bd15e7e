/*
 * Wraps a SlideTransition attached to a GameObject, with a 0.2 s slide, no alpha fade and a start
 * delay given by the caller. SlideFrom and SlideTo differ only in IsTransitionToCurrent. Each of
 * them stores one completion callback, which replaces any callback still pending.
 */
using System;
using Jalvezo.Utils;
using UnityEngine;

public class SlideRowManager
{
	private SlideTransition slider;
	private Action onFinishedSlide;

	public SlideRowManager(GameObject target, float delaySec)
	{
		slider = SlideTransition.Attach(target, 0.2f, delaySec, OnFinishedSlide);
		slider.IsTransitionAlpha = false;
	}

	public void SlideFrom(SlideTransition.TransitionDirection direction, Action callback = null)
	{
		onFinishedSlide = callback;
		slider.IsTransitionToCurrent = true;
		slider.StartTransition(direction);
	}

	public void SlideTo(SlideTransition.TransitionDirection direction, Action callback = null)
	{
		onFinishedSlide = callback;
		slider.IsTransitionToCurrent = false;
		slider.StartTransition(direction);
	}

	/// <summary>
	/// The callback is cleared just before it runs, so it fires once per slide.
	/// </summary>
	private void OnFinishedSlide()
	{
		if(onFinishedSlide != null)
		{
			// The field is cleared before the call. A callback that starts the next slide can then
			// register its own callback without it being wiped.
			Action callback = onFinishedSlide;
			onFinishedSlide = null;
			callback();
		}
	}
}
