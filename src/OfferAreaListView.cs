/*
 * Shows a scrollable list of quest areas to offer, either the normal areas for one difficulty or
 * the special event areas, each in its own grid. Initialize loads all area masters once, and then
 * Open, the header buttons or the difficulty popup choose which grid to show. Each grid is filled
 * only the first time it is shown. Its rows stay hidden until their background textures load, and
 * then the grid is repositioned and made visible. The hasInit flags record which grids are filled,
 * and Clean destroys every row and clears both flags so the next show rebuilds them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Peldaria;

public class OfferAreaListView : MonoBehaviour {

	[SerializeField]
	private GameObject difficultyBtn;

	[SerializeField]
	private GameObject difficultyNormal;

	[SerializeField]
	private GameObject difficultyHard;

	[SerializeField]
	private GameObject difficultyVeryHard;

	[SerializeField]
	private GameObject specialBtn;

	[SerializeField]
	private GameObject normalBtn;

	[SerializeField]
	private UIGrid normalAreaGrid;

	[SerializeField]
	private UIGrid spAreaGrid;

	[SerializeField]
	private UIScrollView scrollView;

	/// <summary>
	/// Loaded once by Initialize and used to look up area names while normal rows are built.
	/// </summary>
	private QuestAreaMaster[] areaMasters;
	/// <summary>
	/// The last difficulty passed to Open, reused by the normal-area button and as the popup's
	/// starting choice.
	/// </summary>
	private DifficultyCode normalQuestDifficulty;
	private bool hasInitNormal;
	private bool hasInitSpecial;

	public void Initialize() {
		gameObject.SetActive (false);

		using (var conn = new QuestAreaMasterConnection()) {
			areaMasters = conn.GetAll ();
		}
	}

	public void Open(DifficultyCode normalQuestDifficulty, bool isSpecial) {
		this.normalQuestDifficulty = normalQuestDifficulty;
		gameObject.SetActive (true);

		// Both grids stay hidden until the chosen grid has its rows and textures ready.
		normalAreaGrid.gameObject.SetActive (false);
		spAreaGrid.gameObject.SetActive (false);

		if (!isSpecial) {
			VisibleNormalArea (normalQuestDifficulty);
		} else {
			VisibleSpecialArea ();
		}
	}

	public void OnNormalBtn() {
		VisibleNormalArea (normalQuestDifficulty);
	}

	public void OnSpecialBtn() {
		VisibleSpecialArea ();
	}

	public void OnDifficultyBtn() {
		CustomStackPopupManager.Instance.Open ("Default/Prefabs/UI/Common/DifficultySelecterView")
			.GetComponent<Jalvezo.Common.DifficultySelecterView> ()
			.Initialize (normalQuestDifficulty, OnCloseDifficultyPopup);
	}

	public void OnBackBtn() {
		Close ();
	}

	void OnCloseDifficultyPopup(DifficultyCode difficulty) {
		CustomStackPopupManager.Instance.Close ();
		Reopen (difficulty);
	}

	/// <summary>
	/// Rows built for the old difficulty are destroyed first, so the normal grid is rebuilt for the
	/// new difficulty instead of showing the cached rows.
	/// </summary>
	void Reopen(DifficultyCode difficulty) {
		Clean ();
		Open (difficulty, false);
	}

	void Close() {
		gameObject.SetActive (false);
		Clean ();
	}
		

	void VisibleNormalArea(DifficultyCode difficulty) {
		SwitchHeader (difficulty);

		// The first show builds rows and waits for their textures before swapping grids, and later
		// shows reuse the rows already in the grid.
		if (!hasInitNormal) {
			SpawnNormalAreaRow (difficulty, () => {
				SwitchGrid (difficulty);
			});
		} else {
			SwitchGrid (difficulty);
		} 
	}

	void VisibleSpecialArea() {
		var difficulty = DifficultyCode.special;
		SwitchHeader (difficulty);
		 
		if (!hasInitSpecial) {
			SpawnSpecialAreaRow (() => {
				SwitchGrid (difficulty);
			});
		} else {
			SwitchGrid (difficulty);
		} 
	}

	void SwitchGrid(DifficultyCode difficulty) {
		// Exactly one grid is active: the special grid for DifficultyCode.special, and the normal
		// grid for every other code.
		normalAreaGrid.gameObject.SetActive (difficulty != DifficultyCode.special);
		spAreaGrid.gameObject.SetActive (difficulty == DifficultyCode.special);
		scrollView.ResetPosition ();
	}

	void SwitchHeader(DifficultyCode difficulty) {
		// In special mode only the normal-area button is shown; otherwise the difficulty button,
		// the special button and the one label matching the difficulty are shown.
		difficultyBtn.SetActive (difficulty != DifficultyCode.special);
		difficultyNormal.SetActive (difficulty == DifficultyCode.normal);
		difficultyHard.SetActive (difficulty == DifficultyCode.hard);
		difficultyVeryHard.SetActive (difficulty == DifficultyCode.veryhard);
		normalBtn.SetActive (difficulty == DifficultyCode.special);
		specialBtn.SetActive (difficulty != DifficultyCode.special);
	}

	void SpawnNormalAreaRow (DifficultyCode difficulty, Action callback) {

		// Unlocked area ids above the playable maximum are dropped and the rest are sorted
		// ascending, so unlocked ids 9, 2, 5 with a maximum of 5 give rows 2 then 5.
		var ids =  Jalvezo.Common.User
			.Instance
			.QuestStatusService
			.GetUnlockAreas (difficulty)
			.Select(id => new { id })
			.Where(wrap => wrap.id <= QuestClearLimitController.MaxPlayableAreaId)
			.OrderBy(wrap => wrap.id)
			.Select (wrap => wrap.id);

		var rowViews = new List<OfferAreaRowView> ();

		foreach (int areaId in ids) {
			var name = areaMasters.First (master => master.id == areaId).Name;

			var rowView = OfferNormalAreaRowView.Spawn ();
			rowView.UpdateView (areaId, difficulty);

			Jalvezo.Utils.Unity.AddChild (normalAreaGrid.gameObject, rowView.gameObject);
			rowViews.Add (rowView);
		} 

		// The grid is repositioned and marked as filled only after every row texture has loaded.
		LoadQuestBg (rowViews, () => {
			normalAreaGrid.Reposition ();
			hasInitNormal = true;
			callback ();
		});
	}

	void SpawnSpecialAreaRow(System.Action callback) {

		// Rows come from a server request, and this callback runs when the response arrives, so
		// the grid stays hidden until then.
		ApiRequest.Call<QuestSpecialAreaResponse> (null, jsonDict => {
			var response  = new QuestSpecialAreaResponse(jsonDict);

			var specialAreas = response.event_all;
			// DefaultIfEmpty(0) makes the value 0 when no normal area is cleared, because Max on
			// an empty sequence would throw.
			var maxClearedNormalAreaId = Jalvezo.Common.User.Instance.QuestStatusService.GetClearedAreas (DifficultyCode.normal).DefaultIfEmpty (0).Max();
			var today = DateUtil.ToDateTimeOffset (DateUtil.Now).DayOfWeek;

			var rowViews = new List<OfferAreaRowView> ();

			// Areas with a higher display_order are listed first.
			foreach (var spArea in specialAreas.OrderByDescending(area => area.master.display_order)) {
				// All returns true for an area with no stages, so such an area is also skipped.
				bool isSingleStage = spArea.stages.All (st => st.ConstMaster.single_only);

				// An area is listed only if some stage allows more than one player, its guest
				// condition is met for the highest cleared normal area, and it is open on today's
				// weekday.
				if (isSingleStage || !spArea.CanStartGuest (maxClearedNormalAreaId) || !spArea.master.HasOpen (today)) {
					continue;
				}
				
				var rowView = OfferSpAreaRowView.Spawn ();
				rowView.UpdateView (spArea, DifficultyCode.special);

				Jalvezo.Utils.Unity.AddChild (spAreaGrid.gameObject, rowView.gameObject);
				rowViews.Add (rowView);
			} 
			LoadQuestBg (rowViews, () => {
				spAreaGrid.Reposition ();
				hasInitSpecial = true;
				callback();
			});
		}, null, false);
	}



	void Clean() {
		foreach (var child in normalAreaGrid.GetChildList()) {
			Destroy (child.gameObject);
		}

		foreach (var child in spAreaGrid.GetChildList()) {
			Destroy (child.gameObject);
		}

		hasInitNormal = false;
		hasInitSpecial = false;
	}

	void LoadQuestBg(List<OfferAreaRowView> rowViews, Action callback) {
		// Any number of rows, including none, go into one load sequence, and the callback is
		// assigned before execution starts so it is in place when loading finishes.
		var load = Jalvezo.Common.LoadSequence.Create (Daughters.LifeTimeEnum.OnLevelChange, 
			Daughters.CategoryEnum.QuestMap, visibleLoadView:true);

		foreach (var view in rowViews) {
			load.AddLoadItem (view.GetTextureLoadItem ());
		}

		load.OnLoadFinished = callback;
		load.ExecDownloadAndLoad ();
	}

}
