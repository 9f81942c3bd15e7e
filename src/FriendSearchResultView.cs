/*
 * Creates the result row on the first PersonData change and refreshes it on later changes; the
 * back button returns to the Friend scene.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;


public class FriendSearchResultView : MonoBehaviour {

	private static readonly string FriendSearchResultListItemPrefabPath = "Default/Prefabs/UI/Friend/SearchResultListItem";
	[SerializeField] UIGrid grid;
	FriendSearchResultRowView listItem;

	public void OnUpdatePersonData( object sender, Jackpot.PropertyChangedEventArgs<FriendSearchResultSceneController.FriendSearchResultSceneParam> e )
	{
		// The row prefab is created only once, added to the grid and repositioned; after that the
		// same row is re-initialized.
		if( listItem == null )
		{
			var instItem = Unity.LoadPrefab( FriendSearchResultListItemPrefabPath );
			var comp = instItem.GetComponent<FriendSearchResultRowView>();
			comp.Initialize( e.NewValue );
			Unity.AddChild( grid.gameObject, instItem );
			listItem = comp;
			grid.repositionNow = true;
		}else{
			listItem.Initialize( e.NewValue );
		}
	}
	
	public void OnClickBackButton()
	{
		SceneManager.GotoSceneWithMenuSet(SceneName.Friend);
	}
}
