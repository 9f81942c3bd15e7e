/*
 * Popup asking whether to spend stones to continue a quest: Init shows the stones owned and the
 * stones required, and keeps the accept and deny callbacks.
 */
using Jalvezo.Common;
using System;
using UnityEngine;

public class QuestUIConfirmContinueController : MonoBehaviour
{
	[SerializeField]
	private UILabel confirmMessageLabel;

	[SerializeField]
	private UILabel numberOwedLabel;

	[SerializeField]
	private UILabel needLabel;

	private Action acceptHandler;

	private Action denyHandler;

	public void Init(Action acceptHandler, Action denyHandler)
	{
		numberOwedLabel.text = User.Instance.PersonInfo.stone.ToString();
		needLabel.text = QuestConstantManager.Instance.ContinueStoneCount.ToString();
		this.acceptHandler = acceptHandler;
		this.denyHandler = denyHandler;
	}

	public void OnClickAccept()
	{
		// The popup closes before the callback runs; a null callback is skipped.
		CustomPopup.Close();
		if (acceptHandler != null)
		{
			acceptHandler();
		}
	}

	public void OnClickDeny()
	{
		CustomPopup.Close();
		if (denyHandler != null)
		{
			denyHandler();
		}
	}
}
