/*
 * Forwards the close and profile clicks to the command set in Init, which must run first.
 */
using UnityEngine;

public class CharacterDetailView : MonoBehaviour
{
	private CharacterDetailCommand command;
	
	public void Init(CharacterDetailCommand command)
	{
		this.command = command;
	}

	public void OnClickClose()
	{
		command.CloseScene();
	}
	
	public void OnClickProfile()
	{
		command.OpenProfile();
	}
}
