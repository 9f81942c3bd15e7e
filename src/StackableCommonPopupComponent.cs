/*
 * Content of a stackable message popup. Initialize shows either one middle button or a left and
 * right pair, translates their labels and stores each PopupButton, and each click handler runs its
 * stored callback. isButtonPressed lets only the first click through until Initialize is called
 * again.
 */
using Jalvezo.Common;
using UnityEngine;
using Jalvezo.Utils;

public class StackableCommonPopupComponent : MonoBehaviour
{
	[SerializeField]
	private UILabel dialogMessage;

	[SerializeField]
	private UISprite leftButton;

	[SerializeField]
	private UISprite rightButton;

	[SerializeField]
	private UISprite middleButton;

	[SerializeField]
	private GameObject container;

	[SerializeField]
	private PopupButton middleButtonInfo;

	/// <summary>
	/// Filled only by the two-button Initialize; middleButtonInfo is serialized instead and can
	/// also come from the inspector.
	/// </summary>
	private PopupButton leftButtonInfo;
	private PopupButton rightButtonInfo;
	private bool isButtonPressed;
	
	public void Initialize(string message, PopupButton buttonInfo)
	{
		NGUITools.SetActive(leftButton.gameObject, false);
		NGUITools.SetActive(rightButton.gameObject, false);
		// The other layout's buttons are deactivated, so only the chosen layout is visible.
		NGUITools.SetActive(middleButton.gameObject, true);

		middleButton.GetComponentInChildren<LocalizeLabel>().Translate(buttonInfo.Label);	
		middleButtonInfo = buttonInfo;

		// 特定文字でエラー回避
		dialogMessage.text = message;
		dialogMessage.text = message;
		isButtonPressed = false;
	}

	public void Initialize(string message, PopupButton buttonLeftInfo, PopupButton buttonRightInfo)
	{
		NGUITools.SetActive(leftButton.gameObject, true);
		NGUITools.SetActive(rightButton.gameObject, true);
		NGUITools.SetActive(middleButton.gameObject, false);

		rightButton.GetComponentInChildren<LocalizeLabel>().Translate(buttonRightInfo.Label);
		leftButton.GetComponentInChildren<LocalizeLabel>().Translate(buttonLeftInfo.Label);
		leftButtonInfo = buttonLeftInfo;
		rightButtonInfo = buttonRightInfo;

		dialogMessage.text = message;
		isButtonPressed = false;
	}

	public void OnClickMiddle()
	{
		if (isButtonPressed) {
			return;
		}

		middleButtonInfo.CallBack();
		isButtonPressed = true;
	}

	public void OnClickRight()
	{
		if (isButtonPressed) {
			return;
		}

		rightButtonInfo.CallBack();
		isButtonPressed = true;
	}

	public void OnClickLeft() 
	{
		if (isButtonPressed) {
			return;
		}

		leftButtonInfo.CallBack();
		isButtonPressed = true;
	}
}
