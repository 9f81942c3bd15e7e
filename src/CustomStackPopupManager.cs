using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

/// <summary>
/// Popups that stack: each Open puts a prefab on top of the ones already shown (a StackablePopup
/// holding it, one depth band higher), Close takes the top one off, CloseAll all of them. Toasts are
/// stack popups that close by themselves after a time or on a touch of the mask. The popups belong
/// to the current scene and go with it.
/// </summary>
public class CustomStackPopupManager : MonoBehaviour
{
	private static readonly string CommonPopupPrefab = "Default/Prefabs/UI/Common/StackableCommonPopup";
	private static readonly string CommonToastPrefab = "Default/Prefabs/UI/Common/StackableCommonToast";

	/// <summary>Seconds a toast stays when no time is given.</summary>
	public const float DefaultToastTime = 3.0f;

	private static CustomStackPopupManager instance;

	private readonly Stack<StackablePopup> popups = new Stack<StackablePopup>();
	private StackPopupMaskView mask;

	public static bool HasInstance { get { return instance != null; } }

	public static CustomStackPopupManager Instance
	{
		get {
			if (instance == null) {
				instance = new GameObject("CustomStackPopupManager").AddComponent<CustomStackPopupManager>();
			}
			return instance;
		}
	}

	/// <summary>Whether any stack popup is on screen.</summary>
	public static bool IsShow { get { return instance != null && instance.popups.Count > 0; } }

	/// <summary>Opens the prefab on top; returns the created content.</summary>
	public GameObject Open(string prefabPath, Action<GameObject> openHandler = null, Action<GameObject> closeHandler = null, Action escapeEvent = null)
	{
		return Push(prefabPath, openHandler, closeHandler, escapeEvent, null, 0f);
	}

	/// <summary>Opens the prefab on top; closeEvent runs when it closes.</summary>
	public GameObject Open(string prefabPath, Action closeEvent)
	{
		return Open(prefabPath, null, closeEvent == null ? (Action<GameObject>)null : _ => closeEvent(), null);
	}

	/// <summary>Opens the shared message popup (fill it with Initialize); onPushEnd replaces the back key's default.</summary>
	public StackableCommonPopupComponent OpenCommonPopup(Action<GameObject> openHandler = null, Action<GameObject> closeHandler = null, Action onPushEnd = null)
	{
		GameObject popup = Open(CommonPopupPrefab, openHandler, closeHandler, onPushEnd);
		return GetOrAdd<StackableCommonPopupComponent>(popup);
	}

	/// <summary>Opens the shared message toast (fill it with Initialize).</summary>
	public StackableCommonToastComponent OpenCommonToast(Action<GameObject> closeHandler = null, Action<GameObject> openHandler = null)
	{
		GameObject toast = OpenToast(CommonToastPrefab, true, DefaultToastTime, openHandler, closeHandler);
		return GetOrAdd<StackableCommonToastComponent>(toast);
	}

	/// <summary>
	/// Opens the prefab as a toast: it closes after limitTime seconds, or on a touch of the mask when
	/// closeOnTouch is set.
	/// </summary>
	public GameObject OpenToast(string prefabPath, bool closeOnTouch = true, float limitTime = DefaultToastTime,
								Action<GameObject> openHandler = null, Action<GameObject> closeHandler = null)
	{
		StackablePopup popup = null;
		Action closeThis = () => {
			if (popup != null && popups.Count > 0 && popups.Peek() == popup) {
				Close();
			}
		};
		GameObject content;
		if (closeOnTouch) {
			content = Push(prefabPath, openHandler, closeHandler, closeThis, closeThis, limitTime);
		} else {
			content = Push(prefabPath, openHandler, closeHandler, closeThis, null, 0f);
			if (limitTime > 0f) {
				StartCoroutine(CloseAfter(limitTime, closeThis));
			}
		}
		popup = popups.Peek();
		return content;
	}

	/// <summary>Closes the top popup.</summary>
	public void Close()
	{
		if (popups.Count == 0) {
			return;
		}
		StackablePopup popup = popups.Pop();
		Mask.PopEvent();
		popup.CallClose();
		popup.OnClose();
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayPopClose);
		Destroy(popup.gameObject);
		if (popups.Count == 0) {
			Mask.gameObject.SetActive(false);
			// Popups queued behind the stack (PopupCacheManager counts it as showing) may open now.
			if (PopupCacheManager.Instance.ShowPopupType == PopupCacheManager.PopupType.None && PopupCacheManager.Instance.IsExistCache) {
				PopupCacheManager.Instance.Close();
			}
		}
	}

	/// <summary>Closes every stack popup, top first.</summary>
	public void CloseAll()
	{
		while (popups.Count > 0) {
			Close();
		}
	}

	private StackPopupMaskView Mask
	{
		get {
			if (mask == null) {
				var obj = new GameObject("StackPopupMask");
				obj.transform.parent = transform;
				mask = obj.AddComponent<StackPopupMaskView>();
			}
			return mask;
		}
	}

	private GameObject Push(string prefabPath, Action<GameObject> openHandler, Action<GameObject> closeHandler, Action escapeEvent,
							Action maskEvent, float limitTime)
	{
		GameObject content = Unity.LoadPrefab(prefabPath);
		var holder = new GameObject("StackablePopup" + (popups.Count + 1));
		holder.transform.parent = transform;
		holder.layer = gameObject.layer;
		StackablePopup popup = holder.AddComponent<StackablePopup>();
		popup.Initialize(content, popups.Count + 1, gameObject.layer, openHandler, closeHandler, escapeEvent);
		popups.Push(popup);

		Mask.gameObject.SetActive(true);
		Mask.PushEvent(maskEvent, limitTime);

		popup.CallOpen();
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayPopOpen);
		StartCoroutine(OpenRoutine(popup));
		return content;
	}

	/// <summary>The popup counts as opened (its open handler runs) from the next frame, after the caller set it up.</summary>
	private IEnumerator OpenRoutine(StackablePopup popup)
	{
		yield return null;
		if (popup != null && !popup.IsClosed) {
			popup.OnOpen();
		}
	}

	private IEnumerator CloseAfter(float seconds, Action close)
	{
		yield return new WaitForSeconds(seconds);
		close();
	}

	private static T GetOrAdd<T>(GameObject obj) where T : Component
	{
		T component = obj.GetComponent<T>();
		return component != null ? component : obj.AddComponent<T>();
	}
}
