/*
 * Writes the view model's Id value, either by appending text or by replacing it.
 */
using UnityEngine;

public class IdInputCommand
{
	private IdInputViewModel viewModel;

	public IdInputCommand(IdInputViewModel viewModel)
	{
		this.viewModel = viewModel;
	}

	public void ConcatId(string id)
	{
		viewModel.Id.Value += id;
	}

	public void UpdateId(string id)
	{
		viewModel.Id.Value = id;
	}
}
