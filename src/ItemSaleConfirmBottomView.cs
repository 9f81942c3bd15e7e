/*
 * Sale confirmation bar for the item box. It subscribes to the cell list and keeps the latest
 * list, which it uses to total prices and check rarities. It then sends the sell request either
 * directly or after a confirmation dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Jalvezo.Common;
using UnityEngine;

public class ItemSaleConfirmBottomView : BaseSaleConfirmBottomView {
	const int ConfirmRarity = 3;

	[SerializeField] ButtonAction SortButton;

	IList <ItemCell> cells;

	/// <summary>
	/// アイテム一覧の変更を購読して初期化します。
	/// </summary>
	/// <param name="boxVM">アイテム一覧データ</param>
	public void Initialize( ItemBoxViewModel boxVM ) {
		boxVM.Cells.Bind( OnChangedSelectedSaleItems );
		Initialize( );
	}

	public override void OnSaleBtn( ) {
		// Any selected cell with rarity 3 or higher goes through the confirmation dialog instead
		// of selling at once.
		var hasOverRarity = cells
			.Where( cell => cell.SelectedCount > 0 )
			.Any( cell => cell.Master.rarity >= ConfirmRarity );
		if ( hasOverRarity ) {
			OpenConfirmPopup( );
			return;
		}

		// The close action handed back is extended so that, after it runs, the popup events are
		// cleared again.
		ItemBoxSceneController.Instance.Command.RequestSell( OnCloseAction => {
			OnCloseAction += ( ) => popupper.SetEvent( null, null );
			popupper.SetEvent( null, OnCloseAction );
			popupper.Close( );
		} );
	}

	void OnChangedSelectedSaleItems( object sender, ListChangedEventArgs <ItemCell> e ) {
		var cells = sender as BindableList <ItemCell>;
		this.cells = cells;
		UpdateView( );
	}

	void OpenConfirmPopup( ) {
		CustomPopup.Open( "Default/Prefabs/UI/ItemBox/ItemBoxConfirmDialogView", go => {
			go.GetComponent <SaleConfirmDialogView >( ).Intialize( ( ) => {
				ItemBoxSceneController.Instance.Command.RequestSell( onClosed => {
					CustomPopup.Close( );
					onClosed += ( ) => popupper.SetEvent( null, null );
					popupper.SetEvent( null, onClosed );
					popupper.Close( );
				} );
			}, ( ) => {
				CustomPopup.Close( );
			} );
		}, null, null );
	}

	/// <summary>
	/// Example: two cells priced 100 and 50 with counts 3 and 2 give 300 + 100 = 400.
	/// </summary>
	protected override int SumPrice( ) {
		return cells.Select( cell => cell.Master.sell_price * cell.SelectedCount ).Sum( );
	}

	protected override void UnselectContents( ) {
		ItemBoxSceneController.Instance.Command.UnselectItemAll( );
	}

	protected override void OnOpen( ) {
		SortButton.Enabled = false;
	}

	protected override void OnClose( ) {
		SortButton.Enabled = true;
	}
}
