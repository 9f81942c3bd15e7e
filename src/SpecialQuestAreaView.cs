/*
 * Builds and animates the list of special-area rows. Initialize spawns one row per area in sorted
 * order and collects each row's banner load item for the caller to run. It then tells the view
 * manager that the area view is open. Rows slide with staggered delays, and completion is reported
 * through the last row's callback. Close deactivates the object only after that callback, and Open
 * also restarts each row's period countdown.
 */
using System;
using System.Collections;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpecialQuestAreaView : MonoBehaviour
{
    #region Field

    [SerializeField]
	private UIScrollView scroller;

    /** 指定ボックス群の描画オブジェクト */
    [SerializeField]
    private UIGrid grid;

	private List<SpecialQuestAreaRowView> rowViews;

    #endregion

    #region PublicMethod

    public List<ILoadItem> Initialize(List<PersonSpecialQuestArea> areas, IEnumerable<PersonItem> tickets, SpecialQuestMapViewManager viewManager, int maxClearedAreaId)
    {
		rowViews = new List<SpecialQuestAreaRowView>();

        var returnLoadItems = CreateRowViews(areas, tickets, viewManager, maxClearedAreaId);

		viewManager.InitOpenAreaView();

        return returnLoadItems;
    }

	public void InitSlideIn(Action onOpen)
	{
		SlideRowsFrom(SlideTransition.TransitionDirection.Right, onOpen);
	}

	public void Open(Action onOpen)
	{
		gameObject.SetActive(true);
		StartRowPeriodRoutines();
		SlideRowsTo(SlideTransition.TransitionDirection.Right, onOpen);
	}

	public void Close(Action onClose)
	{
		SlideRowsTo(SlideTransition.TransitionDirection.Left, () =>{
			gameObject.SetActive(false);
			onClose();
		});
	}

	#endregion

    #region PrivateMethod

	private List<ILoadItem> CreateRowViews(List<PersonSpecialQuestArea> areas, IEnumerable<PersonItem> tickets, SpecialQuestMapViewManager viewManager, int maxClearedAreaId)
	{
		var interval = 0.08F;
		var delaySec = 0F;

		var returnLoadItems = new List<ILoadItem>();

		// The sort key pairs whether the area can be started solo or as host (1 or 0) with its
		// display_order, and the rows are ordered by it descending.
		var sortedAreas = areas.OrderByDescending(area => new Jackpot.Tuple<int, int>(System.Convert.ToInt32(area.CanStartSoloOrHost(maxClearedAreaId, tickets)), area.master.display_order));

		foreach (var area in sortedAreas)
		{
			var rowView = SpecialQuestAreaRowView.Spawn();

			// A player holding no matching ticket item gets a count of 0.
			var targetTicket = tickets.FirstOrDefault(t => t.item_m_id == area.master.TicketMasterId);
			var ticketCount = targetTicket != null ? targetTicket.amount : 0;

			rowView.Initialize(area, ticketCount, viewManager, maxClearedAreaId, delaySec);
			returnLoadItems.Add(rowView.GetLoadBannerItem());
			rowViews.Add(rowView);
			grid.AddChild(rowView.transform);

			// Position and scale are reset after the row is parented to the grid; Reposition lays
			// the rows out afterwards.
			rowView.transform.position = Vector3.zero;
			rowView.transform.localScale = UnityEngine.Vector3.one;

			// Example: three rows get slide delays of 0, 0.08 and 0.16 seconds.
			delaySec += interval;
		}

		grid.Reposition();
		scroller.ResetPosition();

		return returnLoadItems;
	}

	private void StartRowPeriodRoutines()
	{
		foreach (var rowView in rowViews)
		{
			rowView.UpdatePeriodView();
		}
	}

	private void SlideRowsFrom(SlideTransition.TransitionDirection direction, Action callback = null)
	{
		for(int i = 0; i < rowViews.Count; i++)
		{
			// Only the last row receives the callback. All slides take 0.2 s and this row has the
			// largest delay, so it finishes last. With no rows the callback never runs.
			var isLast = i == rowViews.Count - 1;

			if(isLast)
			{
				rowViews[i].SlideFrom(direction, callback);
				continue;
			}

			rowViews[i].SlideFrom(direction);
		}
	}

	private void SlideRowsTo(SlideTransition.TransitionDirection direction, Action callback = null)
	{
		for(int i = 0; i < rowViews.Count; i++)
		{
			var isLast = i == rowViews.Count - 1;

			if(isLast)
			{
				rowViews[i].SlideTo(direction, callback);
				continue;
			}

			rowViews[i].SlideTo(direction);
		}
	}

	#endregion
}
