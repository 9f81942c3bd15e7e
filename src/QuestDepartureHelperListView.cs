/*
 * Row list of helpers for the departure screen. Initialize builds one row per helper inside a
 * container under the grid and slides the rows in. Open and Close then animate only the row whose
 * helper Id matches. After Close's slide back ends, the list hides itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ヘルパー登録画面の一覧
/// </summary>
public class QuestDepartureHelperListView : MonoBehaviour
{
	[SerializeField] UIGrid grid;
	[SerializeField] ListSlideController slideCtrl;

	/// <summary>
	/// Target position of the focused row when Open slides it left.
	/// </summary>
	static readonly Vector3 SlideOutFinishPos = new Vector3(600f, 0f);
	
	List<QuestHelperRowView> rowViews;
	
	public void Initialize(
		IEnumerable<Helper> helpers,
		DepartureTicketCommand ticketCommand)
	{
		gameObject.SetActive(true);
		CreateHelperRow(helpers, ticketCommand);

		// スライドモーションで登場させる
		slideCtrl.AttachToChildWithDelay();
		slideCtrl.StartTransition();
	}

	public void Open(Helper helper, System.Action callback)
	{
		gameObject.SetActive(true);
		// 選択されたヘルパー以外はスライドアウト
		var focusedView = rowViews
			.Where(view => view.Helper.Id == helper.Id)
			.FirstOrDefault(view => true);
		// This picks the first row with the same helper Id. Open moves that row to
		// SlideOutFinishPos and hands the callback to the transition.
		focusedView.StartTransitonToLeft(SlideOutFinishPos, callback);
	}

	public void Close(Helper helper, System.Action callback)
	{
		var focusedView = rowViews
			.Where(view => view.Helper.Id == helper.Id)
			.FirstOrDefault(view => true);

		// The row slides back to zero; only when it arrives is the list deactivated and the
		// caller's callback run.
		focusedView.StartTransitonToRight(Vector3.zero,
			() => {
				gameObject.SetActive(false);
				callback();
			});
	}

	/// <summary>
	/// ヘルパー行Viewの生成
	/// </summary>
	private void CreateHelperRow(
		IEnumerable<Helper> helpers, 
		DepartureTicketCommand ticketCommand)
	{
		rowViews = new List<QuestHelperRowView>();

		// サポーターを含めたヘルパー一覧を作成
		foreach (var helper in helpers)
		{
			// コンテナ
			var container = new GameObject("HelperRowContainer").transform;

			// 行Viewに対してコンテナをペアレント
			var rowView = QuestHelperRowView.Spawn();
			// Each row sits inside its own new container, and it is the container that joins the
			// grid.
			rowView.transform.SetParent(container);

			// ヘルパーのデータを元に初期化
			rowView.Initialize(helper, ticketCommand);
			rowViews.Add(rowView);
					
			// コンテナをヘルパーのリストに登録
			this.grid.AddChild(container);

			// 念のためトランスフォームは初期化
			container.position = Vector3.zero;
			// position is world space, so the container is placed at the world origin, not at the
			// grid's local origin.
			container.localScale = Vector3.one;
		}

		// マーカー設定
		TutorialHoleMarker.Marking(rowViews.First().gameObject, TutorialMarkerKey.QuestHelperTarget);
	
		// This runs after all containers are added so the grid lays them out in one pass. The
		// marker line above uses First(), so the helper list must not be empty.
		grid.Reposition();
	}

}
