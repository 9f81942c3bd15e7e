using System;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

/// <summary>
/// The shared message popup with one or two buttons. One popup shows at a time; a request made
/// while another popup (or toast) shows is queued in PopupCacheManager and opened when that closes.
/// SystemPopup derives from it with its own prefab and queue.
/// </summary>
public class CommonPopup : MonoBehaviour
{
	private static readonly string CommonPopupPrefab = "Default/Prefabs/UI/Common/CommonPopup";

	/// <summary>A popup request: kept in the queues and replayed by Open.</summary>
	public class CommonPopupOutline : PopupCacheManager.PopupCacheData
	{
		public CommonPopupOutline(string message, PopupButton negativeButtonInfo, PopupButton positiveButtonInfo,
								  Action closeEvent, Action escapeEvent) : base(PopupCacheManager.PopupType.Common)
		{
			Message = message;
			NegativeButtonInfo = negativeButtonInfo;
			PositiveButtonInfo = positiveButtonInfo;
			CloseEvent = closeEvent;
			EscapeEvent = escapeEvent;
		}

		public string Message { get; private set; }
		public PopupButton NegativeButtonInfo { get; private set; }
		public PopupButton PositiveButtonInfo { get; private set; }
		public Action CloseEvent { get; private set; }
		public Action EscapeEvent { get; private set; }
	}

	private static CommonPopup instance;

	public static CommonPopup Instance
	{
		get {
			if (instance == null) {
				var obj = new GameObject("CommonPopup");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<CommonPopup>();
			}
			return instance;
		}
	}

	/// <summary>The popup now on screen, or null.</summary>
	protected GameObject currentPopup;

	private Action closedHandler;
	private Action closeEvent;
	private Action escapeEvent;
	private PopupButton negativeButton;
	private PopupButton positiveButton;

	public bool IsShowPopup { get { return currentPopup != null; } }

	/// <summary>A message with an OK button. okEvent runs on the press (the popup closes if it is
	/// still open afterwards), closeEvent once the popup has closed.</summary>
	public void Open(string message, Action okEvent = null, Action closeEvent = null, Action escapeEvent = null)
	{
		OpenOrCache(message, new PopupButton(DictionaryKeys.Common.Ok, okEvent), null, closeEvent, escapeEvent);
	}

	/// <summary>One button (buttonInfo), or two (negative on the left, positive on the right).</summary>
	public void Open(string message, PopupButton negativeButtonInfo, PopupButton positiveButtonInfo = null,
					 Action closeEvent = null, Action escapeEvent = null)
	{
		OpenOrCache(message, negativeButtonInfo, positiveButtonInfo, closeEvent, escapeEvent);
	}

	/// <summary>Two buttons given by label and action.</summary>
	public void Open(string message, string negativeLabel, Action negativeEvent, string positiveLabel, Action positiveEvent,
					 Action closeEvent = null, Action escapeEvent = null)
	{
		OpenOrCache(message, new PopupButton(negativeLabel, negativeEvent), new PopupButton(positiveLabel, positiveEvent), closeEvent, escapeEvent);
	}

	/// <summary>Closes the popup on screen: runs its close event, then opens the next queued one.</summary>
	public void Close()
	{
		if (currentPopup == null) {
			return;
		}
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayPopClose);
		BackKeyManager.Instance.UnregisterPopup();
		Destroy(currentPopup);
		Action closed = closedHandler;
		Action onClose = closeEvent;
		closedHandler = null;
		closeEvent = null;
		if (onClose != null) {
			onClose();
		}
		if (closed != null) {
			closed();
		}
	}

	protected virtual void OpenOrCache(string message, PopupButton negativeButtonInfo, PopupButton positiveButtonInfo,
									   Action closeEvent, Action escapeEvent)
	{
		if (currentPopup == null && !PopupCacheManager.Instance.IsShow) {
			LoadPopup(CommonPopupPrefab, Closed);
			OpenPopup(message, negativeButtonInfo, positiveButtonInfo, closeEvent, escapeEvent);
			PopupCacheManager.Instance.Open(PopupCacheManager.PopupType.Common);
		} else {
			PopupCacheManager.Instance.Cache(new CommonPopupOutline(message, negativeButtonInfo, positiveButtonInfo, closeEvent, escapeEvent));
		}
	}

	/// <summary>After the popup closed: lets the queue open the next one.</summary>
	protected virtual void Closed()
	{
		currentPopup = null;
		PopupCacheManager.Instance.Close();
	}

	/// <summary>Creates the popup from prefab; closed runs after it closes.</summary>
	protected void LoadPopup(string prefab, Action closed)
	{
		currentPopup = Unity.LoadPrefab(prefab);
		DontDestroyOnLoad(currentPopup);
		closedHandler = closed;
	}

	/// <summary>Fills the loaded popup with the message and buttons and shows it.</summary>
	protected void OpenPopup(string message, PopupButton negativeButtonInfo, PopupButton positiveButtonInfo,
							 Action closeEvent, Action escapeEvent)
	{
		this.closeEvent = closeEvent;
		this.escapeEvent = escapeEvent;
		this.negativeButton = negativeButtonInfo;
		this.positiveButton = positiveButtonInfo;

		var view = currentPopup.GetComponent<StackableCommonPopupComponent>();
		if (view == null) {
			view = currentPopup.AddComponent<StackableCommonPopupComponent>();
		}
		GameObject popup = currentPopup;
		if (positiveButtonInfo == null) {
			view.Initialize(message, Press(popup, negativeButtonInfo));
		} else {
			view.Initialize(message, Press(popup, negativeButtonInfo), Press(popup, positiveButtonInfo));
		}
		currentPopup.SetActive(true);
		BackKeyManager.Instance.RegisterPopup(this);
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayPopOpen);
	}

	/// <summary>A button that runs its action and then closes the popup if that is still on screen.</summary>
	private PopupButton Press(GameObject popup, PopupButton button)
	{
		string label = button == null ? DictionaryKeys.Common.Ok : button.Label;
		return new PopupButton(label, () => {
			if (button != null) {
				button.CallBack();
			}
			if (currentPopup == popup && popup != null) {
				Close();
			}
		});
	}

	/// <summary>The back key: the escape event if given, else the negative (or only) button.</summary>
	private void OnEscape()
	{
		if (escapeEvent != null) {
			escapeEvent();
			return;
		}
		GameObject popup = currentPopup;
		if (negativeButton != null) {
			negativeButton.CallBack();
		}
		if (currentPopup == popup && popup != null) {
			Close();
		}
	}
}
