/*
 * Lists boost contents as spawned row views under a grid and shows the player's stone count. On
 * close, it hands the rows' content objects back to the caller's callback. Each row changes its
 * content's level in place, so the callback receives the levels as edited.
 */
using System.Collections.Generic;
using Jalvezo.Utils;
using System.Linq;
using UnityEngine;

public class QuestBoostContentListPopupView : MonoBehaviour
{
	public const string PrefabPath = "Default/Prefabs/UI/Common/BoostContentListPopupView";

	[SerializeField]
	private UILabel personStoneLabel;

	[SerializeField]
	private UIGrid grid;

	private List<QuestBoostContentRowView> rowViews;

	private System.Action<List<QuestBoostContent>> closeAction;

	public void Initialize(List<QuestBoostContent> contents, int personStone, bool isReadonly, System.Action<List<QuestBoostContent>> closeAction)
	{
		this.closeAction = closeAction;

		InitView(personStone, contents, isReadonly);
	}

	public void OnCloseBtn()
	{
		// The returned list follows rowViews order, which matches the order of the contents passed
		// to Initialize.
		this.closeAction(rowViews.Select((view) => { return view.Content; }).ToList());
	}

	private void InitView(int personStone, List<QuestBoostContent> contents, bool isReadonly)
	{
		this.personStoneLabel.text = personStone.ToString();

		CreateRowViews(contents, isReadonly);
	}

	private void CreateRowViews(List<QuestBoostContent> contents, bool isReadonly)
	{
		rowViews = new List<QuestBoostContentRowView>();
		foreach (var content in contents)
		{
			var rowView = QuestBoostContentRowView.Spawn();
			rowView.Initialize(content, isReadonly);

			rowViews.Add(rowView);

			Unity.AddChild(grid.gameObject, rowView.gameObject);
		}

		// The grid is repositioned once, after every row has been parented, so the layout covers
		// all rows.
		grid.Reposition();
	}
}
