/*
 * Lets only one common, custom or toast popup be shown at a time. An opener calls Open with its
 * kind, or, while IsShow is true, hands a PopupCacheData subclass to Cache. Close clears the shown
 * state and, if anything is waiting, dequeues the oldest entry and reopens it through its own
 * popup class; for Toast, that Open calls Open here again. IsShow also reports true while
 * CustomStackPopupManager shows a stack popup. The single instance is made on first access, on a
 * GameObject hidden from the hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 複数種類のポップアップの表示をキャッシュ管理するクラス
/// </summary>
public class PopupCacheManager : MonoBehaviour
{
	/* constant & static
	----------------------------------------------- */
	private static PopupCacheManager instance = null;
	
	public enum PopupType
	{
		None,
		
		Common,		// 共通ポップアップ
		Custom,		// カスタムポップアップ
		Toast,		// トースト
		Stack,		// スタック式ポップアップ
	}
	
	// キャッシュデータ用基底クラス
	public class PopupCacheData
	{
		public PopupCacheData( PopupType type ) { Type = type; }
		public PopupType Type { get; private set; }
	}
	
	/* public variable
	----------------------------------------------- */
	public static PopupCacheManager Instance {
		get {
			if ( instance == null ) {
				GameObject parent = new GameObject( "PopupCacheManager" );
				instance = parent.AddComponent<PopupCacheManager>();
				instance.isShow = false;
				instance.ShowPopupType = PopupType.None;
				parent.hideFlags = HideFlags.HideInHierarchy;
			}
			return instance;
		}
	}
	
	public bool IsExistCache { get { return popupQueue.Count > 0; } }
	
	public bool IsShow { get { return isShow || CustomStackPopupManager.IsShow; } }
	
	public PopupType ShowPopupType { get; private set; }
	
	/* private variable
	----------------------------------------------- */
	bool isShow;
	Queue<PopupCacheData> popupQueue = new Queue<PopupCacheData>();
	
	/* public function
	----------------------------------------------- */
	public void Open( PopupType type )
	{
		this.isShow = true;
		ShowPopupType = type;
	}
	public void Close()
	{
		this.isShow = false;
		ShowPopupType = PopupType.None;
		// isShow is cleared before OpenNext, so the reopened popup finds nothing shown and
		// displays at once instead of being queued again.
		if ( IsExistCache ) {
			OpenNext ();
		}
	}
	
	public void Cache( PopupCacheData data )
	{
		popupQueue.Enqueue( data );
	}
	
	/* private function
	----------------------------------------------- */
	private void OpenNext()
	{
		PopupCacheData next = popupQueue.Dequeue();
		// Each entry is downcast to the data class matching its Type; Stack and None entries match
		// no case and are dropped without opening anything.
		switch ( next.Type ) {
		case PopupType.Common:{
				CommonPopup.CommonPopupOutline data = next as CommonPopup.CommonPopupOutline;
				CommonPopup.Instance.Open( data.Message, data.NegativeButtonInfo, data.PositiveButtonInfo, data.CloseEvent, data.EscapeEvent );
				break;
			}
		case PopupType.Custom:{
				CustomPopup.CustomPopupData data = next as CustomPopup.CustomPopupData;
				CustomPopup.Open( data.prefab, data.initEvent, data.openEvent, data.closeEvent, data.escapeEvent );
				break;
			}
		case PopupType.Toast:{
				Toast.ToastData data = next as Toast.ToastData;
				if ( data.isUsePrefab ) {
					Toast.Open( data.str, data.initEvent, data.limitTime, data.closeEvent, data.isNoneLimit, data.escapeEvent );
				} else {
					Toast.Open( data.str, data.limitTime, data.closeEvent, data.isNoneLimit, data.escapeEvent );
				}
				break;
			}
		}
	}

}
