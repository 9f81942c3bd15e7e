using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slides the rows of a list in from the side one after another: each child gets a slide with
/// a delay growing by its position.
/// </summary>
public class ListSlideController : MonoBehaviour
{
	[SerializeField]
	private float delayStep = 0.08f;

	[SerializeField]
	private SlideTransition.TransitionDirection direction = SlideTransition.TransitionDirection.Right;

	private readonly List<SlideRowManager> rows = new List<SlideRowManager>();

	/// <summary>Prepares a slide for each child, in order.</summary>
	public void AttachToChildWithDelay()
	{
		rows.Clear();
		for (int i = 0; i < transform.childCount; i++)
		{
			rows.Add(new SlideRowManager(transform.GetChild(i).gameObject, i * delayStep));
		}
	}

	public void StartTransition()
	{
		foreach (var row in rows)
			row.SlideFrom(direction);
	}
}
