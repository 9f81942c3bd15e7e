/*
 * Owns the fixed pool of list rows. Setup creates ListItemCount rows once in the grid. The
 * bindings from Init redraw those rows whenever the drawn list changes, showing rows with data and
 * hiding the rest, and switch on the label of the active job filter. Setup must run before the
 * first draw, because UpdateItemList walks the rows it creates.
 */
using Daughters;
using System.Collections.Generic;
using UnityEngine;

using Jackpot;
using Peldaria;
using Jalvezo.Utils;

public class CharacterListController : MonoBehaviour
{
	private static readonly string ListItemPrefab = "Default/Prefabs/UI/CharacterList/CharacterListItem";
	
	[SerializeField] private UIScrollView scrollView;
	[SerializeField] private UIGrid grid;
	
	// キャラクター並び替え用のラベル
	[SerializeField] private UILabel sortAll;
	[SerializeField] private UILabel sortAttack;
	[SerializeField] private UILabel sortMagic;
	[SerializeField] private UILabel sortShoot;

	private static int ListItemCount = CharacterListSceneController.ListItemCount;

	private List<CharacterListItemController> itemList;

	public void Init(CharacterListViewModel viewModel)
	{
		viewModel.CurrentSortType.Bind(UpdateSortLabel);
		viewModel.DrawnCharacterList.Bind(UpdateItemList);
	}

	public void Setup(System.Action<PersonCharacter> onClickItem)
	{
		CreateListItem(onClickItem);
	}

	private void CreateListItem(System.Action<PersonCharacter> onClickItem)
	{
		itemList = new List<CharacterListItemController>();

		// The rows are made once and reused for every page and filter.
		for (int i = 0; i < ListItemCount; ++i)
		{
			var item = Unity.LoadPrefab(ListItemPrefab).GetComponent<CharacterListItemController>();
			item.Init(onClickItem);
			Unity.AddChild(grid.gameObject, item.gameObject);
			itemList.Add(item);
		}

		grid.Reposition();
        scrollView.ResetPosition();

		// The first row is marked as the tutorial target, which needs at least one row to exist.
		TutorialHoleMarker.Marking(itemList[0].gameObject, TutorialMarkerKey.CharacterListTarget);
	}

	private void UpdateSortLabel(object sender, PropertyChangedEventArgs<JobKind> args)
	{
		// At most one label is active. A kind other than these four hides them all.
		sortAll.gameObject.SetActive(args.NewValue == JobKind.full);
		sortAttack.gameObject.SetActive(args.NewValue == JobKind.attacker);
		sortMagic.gameObject.SetActive(args.NewValue == JobKind.wizard);
		sortShoot.gameObject.SetActive(args.NewValue == JobKind.shooter);
	}

	/// <summary>
	/// アイテムのリストを更新する
	/// </summary>
	private void UpdateItemList(object sender, ListChangedEventArgs<PersonCharacter> args)
	{
		var list = sender as BindableList<PersonCharacter>;

		for (int i = 0; i < itemList.Count; ++i)
		{
			// Rows past the end of the list get null, which hides them.
			itemList[i].Setup(i < list.Count ? list[i] : null);
		}

		grid.Reposition();
		scrollView.ResetPosition();
	}
}
