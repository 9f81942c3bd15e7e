/*
 * Wraps a list of UIToggle tabs, giving the selected index, selection by index and per-tab change
 * callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalvezo.Common;

public class TabViewController : MonoBehaviour
{
	#region Member

	[SerializeField] private List <UIToggle> tabs;

	#endregion

	public int CurrentIndex {
		get {
			// Gives -1 when no tab is on.
			return tabs.FindIndex((tab) => {
				return tab.value;
			});
		}
	}

	public void Activate(int index) {
		tabs[index].Set(true);
	}

	public void AddOnChange(int index, Action <bool> callback) {
		tabs[index].onChange.Add(new EventDelegate(() => {
			// The callback receives the tab's value read at the time of the change.
			callback(tabs[index].value);
		}));
	}

	public void RemoveOnChanges(int index) {
		tabs[index].onChange.Clear();
	}
}
