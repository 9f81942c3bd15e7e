/*
 * Retire confirmation popup that reuses the base drop and coin labels. The static Open
 * instantiates it from a prefab on the popup stack and wraps the caller's callbacks with stack
 * closing before handing them to Init.
 */
using Jalvezo.Common;
using System;

public class QuestUIConfirmRetiredController : QuestUIConfirmBaseController
{
	private static readonly string ConfirmRetiredPrefabPath = "Default/Prefabs/Quest/UI/ConfirmRetiredPopup";

	protected Action acceptHandler;

	protected Action denyHandler;

	public static void Open(QuestDropItemManager.DropInfo info, Action acceptHandler, Action denyHandler)
	{
		// Appended delegates run after the caller's code; combining onto a null delegate yields
		// just the close, so both handlers are non-null after Open.
		acceptHandler += delegate
		{
			CustomStackPopupManager.Instance.CloseAll();
		};
		denyHandler += delegate
		{
			CustomStackPopupManager.Instance.Close();
		};
		// The prefab root must carry this component, otherwise GetComponent returns null and the
		// Init call fails.
		CustomStackPopupManager.Instance.Open(ConfirmRetiredPrefabPath, null).GetComponent<QuestUIConfirmRetiredController>().Init(info, acceptHandler, denyHandler);
	}

	public void OnClickAccept()
	{
		// Accepting closes the popup here, and then the delegate added in Open clears the rest;
		// denying leaves the close to that delegate alone.
		CustomStackPopupManager.Instance.Close();
		if (acceptHandler != null)
		{
			acceptHandler();
		}
	}

	public void OnClickDeny()
	{
		if (denyHandler != null)
		{
			denyHandler();
		}
	}

	public void Init(QuestDropItemManager.DropInfo info, Action acceptHandler, Action denyHandler)
	{
		this.acceptHandler = acceptHandler;
		this.denyHandler = denyHandler;
		// Handlers are stored first, then the labels are filled through the base DropInfo
		// overload.
		Init(info);
	}
}
