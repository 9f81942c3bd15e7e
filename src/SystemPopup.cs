/*
 * A CommonPopup variant for system messages with its own queue. OpenOrCache shows the popup at
 * once when none is up and otherwise queues it in SystemPopupCacheManager. Closed hands control
 * back to that manager so it can show the next one.
 */
using System;
using UnityEngine;

public class SystemPopup : CommonPopup
{
	private static readonly string SystemPopupPrefab = "Default/Prefabs/UI/Common/SystemPopup";

	private static SystemPopup instance = null;
	public static SystemPopup Instance
	{
		get {
			if (instance == null) {
				var obj = new GameObject();
				instance = obj.AddComponent<SystemPopup>();
				obj.name = "SystemPopup";
			}

			return instance;
		}
	}
	
	protected override void Closed()
	{
		currentPopup = null;
		// currentPopup is cleared before the manager is told, since OpenOrCache shows a popup
		// directly only while it is null.
		SystemPopupCacheManager.Instance.Close();
	}

	protected override void OpenOrCache(string message, PopupButton negativeButtonInfo, PopupButton positiveButtonInfo,
										Action closeEvent, Action escapeEvent)
	{
		if (currentPopup == null && !SystemPopupCacheManager.Instance.IsShow) {
			// ポップアップが表示されていなければ、直接表示
			LoadPopup(SystemPopupPrefab, Closed);
			OpenPopup(message, negativeButtonInfo, positiveButtonInfo, closeEvent, escapeEvent);
			SystemPopupCacheManager.Instance.Open();
		} else {
			// ポップアップが表示中のため、キャッシュする
			SystemPopupCacheManager.Instance.Cache(new CommonPopupOutline(message, negativeButtonInfo, positiveButtonInfo, closeEvent, escapeEvent));
		}
	}
}
