/*
 * Holds the item box state as bindable values: the full cell list, the filtered visible cells, and
 * the current sort and filter types. Both types start at None until a caller sets them.
 */
using Peldaria;
using Jackpot;

/// <summary>
/// アイテム一覧データ(ViewModel) 
/// </summary>
public class ItemBoxViewModel {
	public BindableList <ItemCell> Cells { get; private set; }
	public BindableList <ItemCell> VisibleCells { get; private set; }
	public BindableObject <ItemBoxSortUtil.Type> CurrentSortType { get; private set; }
	public BindableObject <ItemBoxWhereUtil.Type> CurrentWhereType { get; private set; }

	public ItemBoxViewModel( ) {
		Cells = new BindableList <ItemCell>( );
		VisibleCells = new BindableList <ItemCell>( );
		CurrentSortType = new BindableObject <ItemBoxSortUtil.Type>( ItemBoxSortUtil.Type.None );
		CurrentWhereType = new BindableObject <ItemBoxWhereUtil.Type>( ItemBoxWhereUtil.Type.None );
	}
}
