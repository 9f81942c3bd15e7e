/*
 * Puts the given message on its label; nothing else is set.
 */
using UnityEngine;

public class StackableCommonToastComponent : MonoBehaviour
{
	[SerializeField]
	UILabel messageLabel;

	public void Initialize(string message)
	{
		messageLabel.text = message;
	}

}
