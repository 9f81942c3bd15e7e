/*
 * Builds the composition selection list and keeps a fixed pool of list cells in step with the view
 * model. CreateListData wraps each of the user's accessories in an AccessoryDetail marked as
 * equipped when a party character holds its id, and copies the result into ViewList. Two handlers
 * are bound to the same bindable list and split its events. Edit events, such as a sort, redraw
 * every cell. Other changes redraw only the reported indexes. Init must run before Bind, because
 * both handlers index the listItems array that CreateListItems fills.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// アクセ合成選択画面のリスト制御処理
/// </summary>
public class AccessoryCompositionListController : BaseAccessoryListController
{
	protected static readonly string ListItemPrefab = "Default/Prefabs/UI/AccessoryComposition/AccessoryCompositionItem";

	private AccessoryCompositionListItemController[] listItems;

	/// <summary>
	/// Listの初期化処理
	/// </summary>
	/// <param name="view">アクセ合成選択画面</param>
	public void Init(AccessoryCompositionSelectView view)
	{
		// Data is built before the cells are instantiated.
		CreateListData();

		CreateListItems(view);
	}

	/// <summary>
	/// View Modelの変更通知の購読メソッドを登録
	/// </summary>
	/// <param name="viewModel">アクセ合成選択画面のView Model</param>
	public void Bind(AccessoryCompositionSelectViewModel viewModel)
	{
		viewModel.ListItems.Bind(UpdateListItem);
		viewModel.ListItems.Bind(UpdateListItemAll);
	}

	/// <summary>
	/// List用データの作成
	/// </summary>
	protected void CreateListData()
	{
		AccessoryList = new List<AccessoryDetail>();

		//パーティで装備中のアクセサリを集め、装備中かどうかを判定する
		List<long> equipAccessories = new List<long>();
		List<PersonBattleParty> parties = User.Instance.Parties;
		foreach (PersonBattleParty party in parties)
		{
			foreach (PartyCharacter character in party.characters)
			{
				equipAccessories.Add(character.AccessoryId);
			}
		}

		var max = User.Instance.Accessories.Count;
		foreach (var accessory in User.Instance.Accessories)
		{
			AccessoryMaster accessoryMaster = accessory.MasterData;

			bool isEquip = false;
			foreach (long equipAccessory in equipAccessories)
			{
				// A matched id is removed, so each equipped entry marks at most one accessory and
				// later comparisons scan a shorter list.
				if (accessory.id == equipAccessory)
				{
					isEquip = true;
					equipAccessories.Remove(equipAccessory);
					break;
				}
			}

			AccessoryDetail detail = new AccessoryDetail(accessory, isEquip);
			AccessoryList.Add(detail);
		}

		// A separate list instance, so reordering or filtering ViewList leaves AccessoryList's
		// order intact.
		ViewList = new List<AccessoryDetail>(AccessoryList);
	}

	protected void UpdateListItem(System.Object sender, Jackpot.ListChangedEventArgs<BaseAccessoryListController.AccessoryDetail> e)
	{
		if (e.KindIsAnyOf(Jackpot.ListChangedEventKind.Edit))
		{
			//Listを差し替える時に個別UPDATEされるため、除外しないと大量UPDATEされる現象が起きる
			return;
		}
		var indexes = e.Indexes;

		var list = sender as Jackpot.BindableList<BaseAccessoryListController.AccessoryDetail>;

		// Each reported index maps directly to the cell with the same index; an entry without an
		// Accessory hides its cell.
		foreach (int index in indexes)
		{
			if (list[index].Accessory != null)
			{
				listItems[index].SetStatus(list[index]);
				listItems[index].gameObject.SetActive(true);
			}
			else
			{
				listItems[index].gameObject.SetActive(false);
			}
		}
	}

	protected void UpdateListItemAll(System.Object sender, Jackpot.ListChangedEventArgs<BaseAccessoryListController.AccessoryDetail> e)
	{
		if (!e.KindIsAnyOf(Jackpot.ListChangedEventKind.Edit))
		{
			//ソート変更など、一度全部がUPDATEされるイベントの時のみ処理を通す
			return;
		}

		var list = sender as Jackpot.BindableList<AccessoryDetail>;
		for (int i=0; i<list.Count; ++i)
		{
			if (list[i].Accessory != null)
			{
				listItems[i].SetStatus(list[i]);
				listItems[i].gameObject.SetActive(true);
			}
		}
		// Cells from list.Count up to MaxItem are hidden, so a shorter list leaves no stale cells
		// visible.
		for (int i = list.Count; i < MaxItem; ++i)
		{
			listItems[i].gameObject.SetActive(false);
		}
	}

	protected void CreateListItems(AccessoryCompositionSelectView view)
	{
		// MaxListItem cells are created once and reused for every update.
		listItems = new AccessoryCompositionListItemController[MaxListItem];
		for (int i = 0; i < MaxListItem; ++i)
		{
			GameObject obj = Jalvezo.Utils.Unity.LoadPrefab(ListItemPrefab);
			Jalvezo.Utils.Unity.AddChild(grid.gameObject, obj);

			listItems[i] = obj.GetComponent<AccessoryCompositionListItemController>();
			listItems[i].Init(view);
		}

		grid.Reposition();
	}

	protected override void UpdatePageInfo()
	{
		// A ceiling division with a minimum of one page. With 20 per page, 40 items give 2 pages,
		// 45 give 2 + 1 = 3, and 0 gives 1.
		if (ViewList.Count == 0)
		{
			maxPage = 1;
		}
		else if (ViewList.Count % MaxListItem == 0)
		{
			maxPage = ViewList.Count / MaxListItem;
		}
		else
		{
			maxPage = ViewList.Count / MaxListItem + 1;
		}

		pageController.Init(maxPage);
		pageController.SetItemCount(ViewList.Count);
	}
}
