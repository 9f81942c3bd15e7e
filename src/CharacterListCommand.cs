/*
 * Builds the paged character list. The user's characters are copied, filtered by the job kind
 * selected in the view model, and sorted by master id. The slice for the current page then goes
 * into the view model's drawn list. Setup wires the page controller to call UpdateDrawnItemList
 * and draws page one, and picking a kind in the sort popup reruns that whole sequence. Tapping a
 * character opens its job tree scene.
 */
using System.Collections.Generic;
using UnityEngine;

using Jackpot;
using Peldaria;

public class CharacterListCommand
{
	private static readonly string PopupPrefab = "Default/Prefabs/UI/CharacterList/SortPopup";
	
	private CharacterListViewModel viewModel;

	private List<PersonCharacter> pCharaList;


	/// <summary>
	/// The page size is shared with the scene controller, which sets it to 10.
	/// </summary>
	private static int ListItemCount = CharacterListSceneController.ListItemCount;
	
	private int currentPage;
	private ListPageController listPageCntl;

	public CharacterListCommand(CharacterListViewModel viewModel)
	{
		this.viewModel = viewModel;
	}

	public void Setup(ListPageController listPageCntl)
	{
		this.listPageCntl = listPageCntl;
		// The page callback is registered first, and InitListPage then sets the real page count.
		listPageCntl.Init(1, UpdateDrawnItemList);
		InitListPage();
	}

	public void GotoJobTreeScene(PersonCharacter chara)
	{
		var args = JobTreeSceneController.CreateParams(chara.stack_id);
		SceneManager.GotoSceneAsync(SceneName.JobTree, args, false);
	}

	public void OpenNarrowDownPopup()
	{
		CustomPopup.Open(PopupPrefab, (obj) =>
		{
			obj.GetComponent<CharacterListSortController>().Init
			(
				viewModel,
				NarrowDown,
				() =>
				{
					CustomPopup.Close();
				}
			);
		},
		null);
	}

	/// <summary>
	/// ユーザーの所持キャラクターの情報を取得する
	/// 職業による絞り込み条件を適用し、ID順に並べる
	/// </summary>
	private void FetchCharacters()
	{
		pCharaList = new List<PersonCharacter>(Jalvezo.Common.User.Instance.Characters);
		// The full kind means no filter. Any other kind keeps only characters whose initial job is
		// of that kind.
		if (viewModel.CurrentSortType.Value != JobKind.full)
		{
			pCharaList = pCharaList.FindAll(pc => viewModel.CurrentSortType.Value == pc.InitialJob.master.kind);
		}
		// Subtracting ids sorts the list ascending by master id.
		pCharaList.Sort((a, b) => { return a.master.id - b.master.id; });
	}

	/// <summary>
	/// ページコントローラー生成とアイテム描画更新
	/// </summary>
	private void InitListPage()
	{	
		FetchCharacters();
			
		// Example: 23 items gives 23/10+1 = 3 pages, 20 items gives 3-1 = 2, and 0 items gives 0,
		// which Max raises to 1.
		var pages = pCharaList.Count / ListItemCount + 1;
		if (pCharaList.Count % ListItemCount == 0)
		{
			pages--;
		}
		pages = Mathf.Max(pages, 1);

		listPageCntl.Init(pages);

		UpdateDrawnItemList(1);
	}
	
	/// <summary>
	/// 描画するキャラクターリストの更新（1ページ刻み）
	/// </summary>
	private void UpdateDrawnItemList(int currentPage)
	{
		currentPage = Mathf.Max(currentPage, 1);

		// Example: page 3 of 23 items starts at 20 and draws 3. A page past the end gives a
		// negative count, which is clamped to 0 and draws an empty list.
		int startIndex = (currentPage - 1) * ListItemCount;

		int itemNum = pCharaList.Count - startIndex;
		itemNum = Mathf.Min(itemNum, ListItemCount);
		itemNum = Mathf.Max(itemNum, 0);

		var charaInfoList = new List<PersonCharacter>();
		for(int i = 0; i < itemNum; ++i)
		{
			int pListIndex = i + startIndex;
			charaInfoList.Add(pCharaList[pListIndex]);
		}

		// The list controller's binding redraws the rows from this list.
		viewModel.DrawnCharacterList.Edit(charaInfoList);
	}

	private void NarrowDown(JobKind kind)
	{
		viewModel.CurrentSortType.Value = kind;
		InitListPage();
		CustomPopup.Close();
	}
}
