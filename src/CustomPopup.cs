using System;
using System.Collections;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

/// <summary>
/// A popup showing any prefab (sort dialogs, name input, ...). One at a time: a request made while
/// another popup shows is queued in PopupCacheManager and replayed when that one closes.
/// initEvent runs on the created content at once, openEvent when it has opened (the next frame),
/// closeEvent after it closed (at the end of the frame of Close); escapeEvent replaces the back key's default (Close).
/// </summary>
public class CustomPopup : MonoBehaviour
{
	/// <summary>A queued Open request.</summary>
	public class CustomPopupData : PopupCacheManager.PopupCacheData
	{
		public CustomPopupData(string prefab, Action<GameObject> initEvent, Action<GameObject> openEvent,
							   Action closeEvent, Action escapeEvent) : base(PopupCacheManager.PopupType.Custom)
		{
			this.prefab = prefab;
			this.initEvent = initEvent;
			this.openEvent = openEvent;
			this.closeEvent = closeEvent;
			this.escapeEvent = escapeEvent;
		}

		public string prefab;
		public Action<GameObject> initEvent;
		public Action<GameObject> openEvent;
		public Action closeEvent;
		public Action escapeEvent;
	}

	private static CustomPopup instance;

	private GameObject content;
	private Action closeEvent;
	private Action escapeEvent;
	private bool opened;

	public static bool IsShow { get { return instance != null; } }

	/// <summary>Opens the prefab as a popup; false when it was queued behind another popup.</summary>
	public static bool Open(string prefab, Action<GameObject> initEvent = null, Action<GameObject> openEvent = null,
							Action closeEvent = null, Action escapeEvent = null)
	{
		if (instance != null || PopupCacheManager.Instance.IsShow) {
			PopupCacheManager.Instance.Cache(new CustomPopupData(prefab, initEvent, openEvent, closeEvent, escapeEvent));
			return false;
		}
		var holder = new GameObject("CustomPopup");
		instance = holder.AddComponent<CustomPopup>();
		instance.closeEvent = closeEvent;
		instance.escapeEvent = escapeEvent;
		instance.content = Unity.LoadPrefab(prefab);
		if (instance.content != null) {
			Unity.AddChild(holder, instance.content);
		}
		PopupCacheManager.Instance.Open(PopupCacheManager.PopupType.Custom);
		BackKeyManager.Instance.RegisterPopup(instance);
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayPopOpen);
		if (initEvent != null && instance.content != null) {
			initEvent(instance.content);
		}
		instance.StartCoroutine(instance.OpenRoutine(openEvent));
		return true;
	}

	/// <summary>Closes the popup on screen (if any); once it has closed (at the frame's end), its close event runs and
	/// the next queued popup opens.</summary>
	public static void Close()
	{
		if (instance == null) {
			return;
		}
		CustomPopup popup = instance;
		instance = null;
		BackKeyManager.Instance.UnregisterPopup();
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayPopClose);
		Destroy(popup.gameObject);
	}

	private IEnumerator OpenRoutine(Action<GameObject> openEvent)
	{
		yield return null;
		opened = true;
		if (openEvent != null && content != null) {
			openEvent(content);
		}
	}

	private void OnEscape()
	{
		if (escapeEvent != null) {
			escapeEvent();
		} else if (opened) {
			Close();
		}
	}

	private void OnDestroy()
	{
		if (instance == this) {
			// A scene load destroyed the popup without Close.
			instance = null;
			BackKeyManager.Instance.UnregisterPopup();
		} else if (closeEvent != null) {
			closeEvent();
		}
		PopupCacheManager.Instance.Close();
	}
}
