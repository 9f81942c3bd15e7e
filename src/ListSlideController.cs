using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slides the rows of a list in one after another: AttachToChildWithDelay puts a SlideTransition on
/// each active child, each starting a step later than the one before; StartTransition runs them
/// all and calls back once the last one has ended.
/// </summary>
public class ListSlideController : MonoBehaviour
{
	private readonly List<SlideTransition> transitions = new List<SlideTransition>();

	private int runningCount;

	private Action onFinished;

	/// <summary>Attaches a transition to each active child; the n-th (from 0) waits n times delayTime.</summary>
	public void AttachToChildWithDelay(float transitionTime = SlideTransition.DefaultTransitionTime, float delayTime = SlideTransition.DefaultDelayTime)
	{
		foreach (var transition in transitions)
		{
			if (transition != null)
			{
				Destroy(transition);
			}
		}
		transitions.Clear();
		var index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			transitions.Add(SlideTransition.Attach(child.gameObject, transitionTime, delayTime * index, OnEndOne));
			index++;
		}
	}

	/// <summary>Starts every attached transition in its own direction.</summary>
	public void StartTransition(Action onFinished = null)
	{
		Run(onFinished, t => t.StartTransition());
	}

	/// <summary>Starts every attached transition sliding in from the left.</summary>
	public void StartTransitionFromLeft(Action onFinished = null)
	{
		Run(onFinished, t => t.StartTransition(SlideTransition.TransitionDirection.Right));
	}

	/// <summary>Starts every attached transition sliding in from the right.</summary>
	public void StartTransitionFromRight(Action onFinished = null)
	{
		Run(onFinished, t => t.StartTransition(SlideTransition.TransitionDirection.Left));
	}

	private void Run(Action onFinished, Action<SlideTransition> start)
	{
		transitions.RemoveAll(t => t == null);
		this.onFinished = onFinished;
		runningCount = transitions.Count;
		if (runningCount == 0)
		{
			Finish();
			return;
		}
		foreach (var transition in transitions.ToArray())
		{
			start(transition);
		}
	}

	private void OnEndOne()
	{
		runningCount--;
		if (runningCount == 0)
		{
			Finish();
		}
	}

	private void Finish()
	{
		var callback = onFinished;
		onFinished = null;
		if (callback != null)
		{
			callback();
		}
	}
}
