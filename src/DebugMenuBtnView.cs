/*
 * Button handlers start the slider's transition from the left or the right, and only log when it
 * finishes.
 */
using UnityEngine;

public class DebugMenuBtnView : MonoBehaviour
{
	[SerializeField]
	private ListSlideController slider;

	public void Left()
	{
		this.slider.StartTransitionFromLeft(() =>
		{
			Debug.Log("on left finish");
		});
	}

	public void Right()
	{
		this.slider.StartTransitionFromRight(() =>
		{
			Debug.Log("on right finish");
		});
	}
}
