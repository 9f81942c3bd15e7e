/*
 * Keeps one timed action per stacked popup, and only the top entry is live: Update advances only
 * its timer and OnTouchup fires only its action. PushEvent and PopEvent must mirror the popup
 * stack so the top entry belongs to the front popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class StackPopupMaskView : MonoBehaviour
{
	[SerializeField]
	private UISprite mask;
	
	private Stack<Measurer> measurerStack = new Stack<Measurer>();

	public void PushEvent(System.Action clickEvent, float limitTime = 0)
	{
		measurerStack.Push(new Measurer(clickEvent, limitTime));
	}

	public void PopEvent()
	{
		measurerStack.Pop();
	}

	public void ParentHasChanged()
	{
		this.mask.ParentHasChanged();
	}


	private void Update()
	{
		if (measurerStack.Count == 0) {
			return;
		}

		var measurer = measurerStack.Peek();
		measurer.Update();
		if (measurer.IsTimeup) {
			measurer.Invoke();
		}
	}
	
	public void OnTouchup()
	{
		measurerStack.Peek().Invoke();
	}

	private	class Measurer
	{
		public Measurer(System.Action clickEvent, float limitTime = 0)
		{
			this.clickEvent = clickEvent;
			this.limitTime = limitTime;
		}
		/// <summary>
		/// A limit of 0 never times out, so only a touch fires the action. With a limit of 2, the
		/// action fires once the entry has spent 2 seconds in total on top; a negative limit fires
		/// on the first frame.
		/// </summary>
		private bool IsUnlimited { get { return this.limitTime == 0f; } }

		public bool IsTimeup { get { return !IsUnlimited && currentTime >= limitTime; } }
		
		public void Update()
		{
			if (IsUnlimited) {
				return;
			}

			currentTime += Time.deltaTime;
		}

		public void Invoke()
		{
			if (clickEvent == null) {
				return;
			}

			clickEvent();
			// Cleared after the first call, so a timeout and a touch together cannot fire the
			// action twice.
			clickEvent = null;
		}

		private System.Action clickEvent;
		private float limitTime;
		private float currentTime;
	}
}
