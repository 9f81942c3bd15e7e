/*
 * Shows or hides an overlay depending on how many bound item cells are enabled, and runs a
 * one-shot callback on touch; Initialize subscribes and hides it, Activate stores the callback.
 */
using System;
using System.Linq;
using Jackpot;
using UnityEngine;

public class PowerupMaskView : MonoBehaviour
{
	Action skipAction;

	public void Initialize (PowerupViewModel powerupVM)
	{
		powerupVM.FocusableCellViews.Bind (OnChangedFocusItemCell);

		Deactivate ();
	}

	public void Activate (Action skipAction)
	{
		this.skipAction = skipAction;

		gameObject.SetActive (true);
	}

	void OnChangedFocusItemCell (object sender, ListChangedEventArgs<BaseItemCellView> e)
	{
		if (!e.KindIsAnyOf (ListChangedEventKind.Update)) {
			return;
		}

		var items = sender as BindableList<BaseItemCellView>;

		var modifiedCount = items.Count (view => view.IsEnable);

		// Zero or one enabled cells show the mask, exactly five hide it, and any other count
		// leaves it as it is.
		if (modifiedCount == 0 || modifiedCount == 1) {
			gameObject.SetActive (true);
		} else if (items.Count (view => view.IsEnable) == 5) {
			gameObject.SetActive (false);
		}
	}

	public void Deactivate ()
	{
		gameObject.SetActive (false);
	}

	public void OnTouchup ()
	{
		if (skipAction != null) {
			skipAction ();

			// Cleared after running, so each Activate yields at most one callback.
			skipAction = null;
		}
	}
}
