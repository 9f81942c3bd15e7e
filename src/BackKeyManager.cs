using System.Collections.Generic;
using Jalvezo.Common;
using Peldaria;
using UnityEngine;

/// <summary>
/// The device back key (Escape). It goes to the newest stack popup, else the newest other popup
/// (toast, common or custom popup), as the message "OnEscape"; with none open, to the scene on top
/// (a modal if one is open) through BaseSceneController.Escape. Ignored while the loading view or a
/// fade is showing.
/// </summary>
public class BackKeyManager : MonoBehaviour
{
	private const string EscapeMessage = "OnEscape";

	private static BackKeyManager instance;

	private readonly List<MonoBehaviour> stackPopups = new List<MonoBehaviour>();
	private readonly List<MonoBehaviour> popups = new List<MonoBehaviour>();

	public static BackKeyManager Instance
	{
		get {
			if (instance == null) {
				var obj = new GameObject("BackKeyManager");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<BackKeyManager>();
			}
			return instance;
		}
	}

	public void RegisterStackPopup(StackablePopup popup)
	{
		stackPopups.Add(popup);
	}

	/// <summary>Drops the newest stack popup.</summary>
	public void UnregisterStackPopup()
	{
		if (stackPopups.Count > 0) {
			stackPopups.RemoveAt(stackPopups.Count - 1);
		}
	}

	public void RegisterPopup(MonoBehaviour popup)
	{
		popups.Add(popup);
	}

	/// <summary>Drops the newest popup.</summary>
	public void UnregisterPopup()
	{
		if (popups.Count > 0) {
			popups.RemoveAt(popups.Count - 1);
		}
	}

	/// <summary>Asks whether to go back to the title; yes loads the title scene.</summary>
	public static void OpenTitleBackConfirm()
	{
		CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Common.BackKeyTitleBackConfirm),
			new PopupButton(DictionaryKeys.Common.No, CommonPopup.Instance.Close),
			new PopupButton(DictionaryKeys.Common.Yes, () => {
				CommonPopup.Instance.Close();
				SceneManager.GotoScene(SceneName.Title, null, true);
			}));
	}

	/// <summary>Asks whether to quit; yes quits the application.</summary>
	public static void OpenCloseApplicationConfirm()
	{
		CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Common.BackKeyApplicationCloseConfirm),
			new PopupButton(DictionaryKeys.Common.No, CommonPopup.Instance.Close),
			new PopupButton(DictionaryKeys.Common.Yes, () => {
				CommonPopup.Instance.Close();
				Application.Quit();
			}));
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Escape();
		}
	}

	/// <summary>Delivers one press of the back key.</summary>
	public void Escape()
	{
		if (LoadingView.IsExistAndShow || FadeManager.Instance.IsFade) {
			return;
		}
		if (SendToNewest(stackPopups) || SendToNewest(popups)) {
			return;
		}
		BaseSceneController target = null;
		foreach (BaseSceneController controller in FindObjectsOfType<BaseSceneController>()) {
			if (controller is HudSceneController) {
				continue;
			}
			if (target == null || (controller is ModalSceneController && !(target is ModalSceneController))) {
				target = controller;
			}
		}
		if (target != null) {
			target.Escape();
		}
	}

	private static bool SendToNewest(List<MonoBehaviour> list)
	{
		// Popups destroyed with their scene are dropped.
		list.RemoveAll(popup => popup == null);
		if (list.Count == 0) {
			return false;
		}
		list[list.Count - 1].SendMessage(EscapeMessage);
		return true;
	}
}
