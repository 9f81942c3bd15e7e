/*
 * Common base for the accessory list screens. It holds the full accessory list, the list currently
 * shown and the paging limits. Only subclasses can set AccessoryList. Setting ViewList also calls
 * UpdatePageInfo, which subclasses override to recompute maxPage and refresh their page control.
 * Each page holds MaxListItem entries, which is 20.
 */
using UnityEngine;
using Jalvezo.Common;
using System.Collections.Generic;

/// <summary>
/// アクセサリリストの共通制御コンポーネント
/// </summary>
public class BaseAccessoryListController : MonoBehaviour
{
	[SerializeField]
	[ObjectLabel( "ページングの制御コンポーネント", typeof(ItemListPageController) )]
	protected ItemListPageController pageController;

	[SerializeField]
	[ObjectLabel( "リストを格納するグリッド", typeof(UIGrid) )]
	protected UIGrid grid;

	protected static readonly int MaxListItem = 20;

	public List<AccessoryDetail> AccessoryList{
		get
		{
			return this.accessoryList;
		}
		protected set
		{
			this.accessoryList = value;
		}
	}
	protected List<AccessoryDetail> accessoryList;
	
	public List<AccessoryDetail> ViewList{
		get
		{
			return this.viewList;
		}
		set
		{
			this.viewList = value;
			UpdatePageInfo();
		}
	}
	private List<AccessoryDetail> viewList;

	public int MaxPage{get{ return maxPage; }}
	protected int maxPage;

	public int MaxItem{get{ return MaxListItem;}}
	
	/// <summary>
	/// Pairs an accessory with whether a party member wears it and whether it is selected.
	/// Selection always starts false.
	/// </summary>
	public class AccessoryDetail
	{
		public AccessoryDetail( Peldaria.PersonAccessory accessory, bool isEquip )
		{
			this.Accessory = accessory;
			this.IsEquip = isEquip;
			this.IsSelect = false;
		}
		
		public Peldaria.PersonAccessory Accessory { get; private set; }
		public bool IsEquip { get; set; }
		public bool IsSelect { get; set; }
	}
	
	/// <summary>
	/// This method is empty here, so a subclass that does not override it leaves maxPage at 0.
	/// </summary>
	protected virtual void UpdatePageInfo()
	{
	}
}
