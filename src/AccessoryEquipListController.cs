/*
 * Builds and shows the list of accessories that a party member can equip. Init sets the remove
 * button, gathers the candidates from the user's accessories, and creates a fixed pool of
 * MaxListItem item objects under the grid. Bind then redraws that pool whenever the view model's
 * list is edited. Candidates exclude the member's own accessory and any accessory whose job kind
 * matches neither the member's job nor full. Accessories worn by any party member are flagged as
 * equipped.
 */
using UnityEngine;
using System.Collections.Generic;

using Jackpot;


/// <summary>
/// アクセサリメイン画面用のリスト制御コンポーネント
/// </summary>
public class AccessoryEquipListController : BaseAccessoryListController
{
	[SerializeField]
	[ObjectLabel( "はずすボタン", typeof(Jalvezo.Common.ButtonAction) )]
	private Jalvezo.Common.ButtonAction removeButton;

	protected readonly static string EpuipAccessoryListItemPrefab = "Default/Prefabs/UI/AccessoryEquip/AccessoryEquipItem";

	private AccessoryEquipListItemController[] listItems;
	
	public void Init( AccessoryEquipView view, bool isEnableRemoveButton, int partyIndex, Peldaria.PartyCharacter character )
	{
		//はずすボタンの有効化状態をセット
		removeButton.Enabled = isEnableRemoveButton;

		//リストの作成
		this.CreateListData( partyIndex, character );
		this.CreateListItems( view );
	}
	
	public void Bind( AccessoryEquipViewModel viewModel )
	{
		viewModel.ListItems.Bind( this.UpdateListItemAll );
	}
	
	protected void CreateListData( int partyIndex, Peldaria.PartyCharacter currentCharacter )
	{
		this.AccessoryList = new List<AccessoryDetail>();
		
		// Collects the accessory id of every party character, including ids that match no
		// accessory.
		List<long> partyEquipAccessoryIdList = new List<long>();
		//既にパーティで装備されているアクセサリをリストに積む
		Peldaria.PersonBattleParty party = Jalvezo.Common.User.Instance.Parties[partyIndex];
		foreach( var eachCharacter in party.characters )
		{
			partyEquipAccessoryIdList.Add( eachCharacter.AccessoryId );
		}

		//表示用のアクセサリリストを回す.装備可能アクセサリ一覧作成.
		Peldaria.JobKind partyMemberJobKind = currentCharacter.JobInfo.master.kind;
		foreach( var nowAccessory in Jalvezo.Common.User.Instance.Accessories )
		{
			var masterData = nowAccessory.MasterData;
			// The member's current accessory is skipped, so the list only offers replacements.
			if( nowAccessory.id == currentCharacter.accessory_id ){
				continue;
			}
			//職種が合わないものは表示しない
			if(nowAccessory.MasterData.job_kind != partyMemberJobKind && nowAccessory.MasterData.job_kind != Peldaria.JobKind.full){
				continue;
			}
			//既にパーティで装備されている場合はフラグを立てる
			var isEquip = false;
			foreach( var eachPartyEquipAccessoryId in partyEquipAccessoryIdList )
			{
				if( nowAccessory.id == eachPartyEquipAccessoryId ){
					isEquip = true;
					// Removing an id uses it up, so each worn id flags at most one accessory.
					// Removing during the foreach works only because the loop breaks right after.
					partyEquipAccessoryIdList.Remove( eachPartyEquipAccessoryId );
					break;
				}
			}
			AccessoryDetail detailListItem = new AccessoryDetail( nowAccessory, isEquip );
			this.AccessoryList.Add( detailListItem );
		}
		//表示用リスト
		this.ViewList = new List<AccessoryDetail>( this.AccessoryList );
	}

	protected void UpdateListItemAll( object sender, ListChangedEventArgs<AccessoryDetail> e )
	{
		// Only edit events redraw the pool. Other kinds of list change are ignored here.
		if( !e.KindIsAnyOf( ListChangedEventKind.Edit ) ){
			return;
		}
		
		var targetList = sender as BindableList<AccessoryDetail>;
		
		// Each index addresses the fixed pool, so the bound list must not hold more than
		// MaxListItem entries. An entry with a null accessory hides its slot.
		for( int i = 0; i < targetList.Count; i++ ){
			if( targetList[i].Accessory != null ){
				this.listItems[i].SetStatus( targetList[i] );
				this.listItems[i].gameObject.SetActive( true );
			}else{
				this.listItems[i].gameObject.SetActive( false );
			}
		}
		//20個分表示しているが、表示しているアクセサリ数がそれ以下の場合の処理
		//表示されたものだけ書き換えたので、表示しているアクセサリ数から最後までを非表示設定にしておく
		for( int i = targetList.Count; i < AccessoryEquipListController.MaxListItem; i++ ){
			this.listItems[i].gameObject.SetActive( false );
		}
	}

	protected void CreateListItems( AccessoryEquipView view )
	{
		// The item objects are created once, one for each slot of a page, and are reused for every
		// page.
		listItems = new AccessoryEquipListItemController[AccessoryEquipListController.MaxListItem];
		for( int i = 0 ; i < AccessoryEquipListController.MaxListItem ; i++ ){
			var itemObject = Jalvezo.Utils.Unity.LoadPrefab( EpuipAccessoryListItemPrefab );
			Jalvezo.Utils.Unity.AddChild( this.grid.gameObject, itemObject );
			this.listItems[i] = itemObject.GetComponent<AccessoryEquipListItemController>();
			this.listItems[i].Init( view );
		}
		// Repositioning after all items are added lays the grid out in a single pass.
		this.grid.Reposition();
	}
	
	protected override void UpdatePageInfo()
	{
		// An empty list still reports one page, so the page control never gets zero.
		if( ViewList.Count == 0 ){
			this.maxPage = 1;
		}else{
			// For example, 45 entries at 20 per page gives 45 / 20 = 2.25, which rounds up to 3
			// pages.
			this.maxPage = Mathf.CeilToInt( (float)ViewList.Count / (float)AccessoryEquipListController.MaxListItem );
		}
		this.pageController.Init( maxPage );
		this.pageController.SetItemCount( ViewList.Count );
	}
}
