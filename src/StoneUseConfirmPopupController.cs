using System;
using UnityEngine;
using Jalvezo.Common;

/// <summary>
/// Asks before spending stones (continue, stamina recovery, a gacha): the message, the stones it
/// costs and those owned. Yes runs the accept handler (only with enough stones), No the deny
/// handler and closes.
/// </summary>
public class StoneUseConfirmPopupController : MonoBehaviour
{
	private static readonly string PrefabPath = "Default/Prefabs/UI/Common/StoneUseConfirmPopup";

	[SerializeField]
	private UILabel messageLabel;
	[SerializeField]
	private UILabel useStoneLabel;
	[SerializeField]
	private UILabel ownStoneLabel;
	[SerializeField]
	private GameObject yesButton;

	private Action acceptHandler;
	private Action denyHandler;

	public static StoneUseConfirmPopupController Open(string message, int useStone, Action acceptHandler, Action denyHandler = null)
	{
		var popup = CustomStackPopupManager.Instance.Open(PrefabPath);
		var controller = popup.GetComponent<StoneUseConfirmPopupController>();
		if (controller == null)
			controller = popup.AddComponent<StoneUseConfirmPopupController>();
		controller.Init(message, useStone, acceptHandler, denyHandler);
		return controller;
	}

	public static void Close()
	{
		CustomStackPopupManager.Instance.Close();
	}

	private void Init(string message, int useStone, Action acceptHandler, Action denyHandler)
	{
		int ownStone = User.Instance.PersonInfo.joker_stone_medal;
		messageLabel.text = message;
		useStoneLabel.text = useStone.ToString();
		ownStoneLabel.text = ownStone.ToString();
		yesButton.SetActive(useStone <= ownStone);
		this.acceptHandler = acceptHandler;
		this.denyHandler = denyHandler;
	}

	public void OnClickYes()
	{
		if (acceptHandler != null)
			acceptHandler();
	}

	public void OnClickNo()
	{
		if (denyHandler != null)
			denyHandler();
		Close();
	}
}
