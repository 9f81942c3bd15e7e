/*
 * Queue and shown flag for SystemPopup, created on first access on a hidden GameObject. Close
 * opens the next queued system popup if there is one. Only when that queue is empty does it call
 * PopupCacheManager.Close, so the general queue resumes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemPopupCacheManager : MonoBehaviour
{
	private static SystemPopupCacheManager instance = null;

	public static SystemPopupCacheManager Instance
	{
		get {
			// マネージャがシーン上に存在しない場合は、自動で作成する
			if (instance == null) {
				GameObject parent = new GameObject( "SystemPopupCacheManager" );
				instance = parent.AddComponent<SystemPopupCacheManager>();
				instance.IsShow = false;
				parent.hideFlags = HideFlags.HideInHierarchy;
			}
			return instance;
		}
	}

	private bool IsExistCache { get { return popupQueue.Count > 0; } }

	public bool IsShow { get; private set; }

	private Queue<CommonPopup.CommonPopupOutline> popupQueue = new Queue<CommonPopup.CommonPopupOutline>();
	
	public void Open()
	{
		this.IsShow = true;
	}

	public void Close()
	{
		// Cleared before OpenNext, so SystemPopup's IsShow check sees nothing shown.
		this.IsShow = false;
		if ( IsExistCache ) {
			OpenNext ();
		} else if (PopupCacheManager.Instance.IsExistCache) {
			PopupCacheManager.Instance.Close();
		}
	}

	public void Cache( CommonPopup.CommonPopupOutline data )
	{
		popupQueue.Enqueue( data );
	}
	
	private void OpenNext()
	{
		var next = popupQueue.Dequeue();
		SystemPopup.Instance.Open( next.Message, next.NegativeButtonInfo, next.PositiveButtonInfo, next.CloseEvent, next.EscapeEvent);
	}
}
