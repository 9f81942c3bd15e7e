/*
 * Fills the job change grid with one item per job of the character and wires each item's click to
 * the view. It then lays out the grid and resets the scroll.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Utils;
using Jackpot;

public class JobChangeController : MonoBehaviour {

	[SerializeField] UIScrollView scrollView;
	[SerializeField] UIGrid grid;

	static readonly string ItemPrefab = "Default/Prefabs/UI/JobChange/JobChangeItem";

	public void Setup( JobChangeView view, PersonCharacter chara ) {
		CreateItems( view, chara );
	}

	// ---------------------------------------------------------------
	// private
	// ---------------------------------------------------------------

	void CreateItems( JobChangeView view, PersonCharacter chara ) {
		// rarityの高い順、同じrarityならidの小さい順に並べ替える
		var jobs = chara.jobs;
		// Sorts the character's own job list in place. Example: rarities 3, 5, 5 with ids 7, 9, 2
		// give the order id 2, 9, 7.
		jobs.Sort(
			( a, b ) => {
				if ( a.master.rarity == b.master.rarity )
					return a.master.id - b.master.id;

				return b.master.rarity - a.master.rarity; // 降順
			}
		);

		foreach ( var job in jobs ) {
			var item = Unity.LoadPrefab( ItemPrefab ).GetComponent <JobChangeItemConroller>( );
			// Init
			item.Init( view.OnClickItem );
			// Setup
			item.Setup( chara, job );
			// Add To Grid
			Unity.AddChild( grid.gameObject, item.gameObject );
		}
		grid.Reposition( );
		scrollView.ResetPosition( );
	}
}
