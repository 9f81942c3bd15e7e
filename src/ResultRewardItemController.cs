using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The items won on the result: a box for each, shown one after another (the box comes, then
/// opens on its item); a tap shows the rest at once.
/// </summary>
public class ResultRewardItemController : MonoBehaviour
{
	private static readonly float Interval = 0.3f;
	private static readonly float OpenDelay = 0.2f;

	[SerializeField]
	private UIGrid grid;

	private readonly List<ResultRewardItemContainerController> items = new List<ResultRewardItemContainerController>();
	private bool isShowing;
	private float elapsed;
	private int advented;
	private int opened;

	public int ItemCount { get { return items.Count; } }

	public bool IsEnd { get; private set; }

	/// <param name="luck">The luck drop's key, -1 for a plain drop.</param>
	/// <param name="isAdvent">An advent drop, shown with its amount.</param>
	public void AddItem(int id, bool isRare, int luck = -1, bool isAdvent = false, int amount = 0)
	{
		var obj = new GameObject("RewardItem" + items.Count);
		obj.transform.parent = grid.transform;
		obj.transform.localScale = Vector3.one;
		var container = obj.AddComponent<ResultRewardItemContainerController>();
		container.AddItem(id, false, isRare, 0 <= luck, isAdvent, amount);
		items.Add(container);
		grid.Reposition();
	}

	public void ShowStart()
	{
		elapsed = 0f;
		advented = 0;
		opened = 0;
		isShowing = true;
		IsEnd = items.Count == 0;
	}

	public void Skip()
	{
		foreach (var item in items)
			item.ViewItemSoon();
		isShowing = false;
		IsEnd = true;
	}

	void Update()
	{
		if (!isShowing)
			return;
		elapsed += Time.deltaTime;
		while (advented < items.Count && advented * Interval <= elapsed)
		{
			items[advented].BoxAdvent();
			advented++;
		}
		while (opened < advented && opened * Interval + OpenDelay <= elapsed)
		{
			items[opened].BoxOpen();
			opened++;
		}
		if (opened < items.Count)
			return;
		isShowing = false;
		IsEnd = true;
	}
}
