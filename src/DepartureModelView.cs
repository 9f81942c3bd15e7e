using UnityEngine;

/// <summary>
/// One slot of the departure stage: holds the model of the party's character at its index; a tap
/// on it starts editing that character.
/// </summary>
public class DepartureModelView : MonoBehaviour
{
	private int index;
	private EditInfoCommand editCommand;
	private DepartureCharacter3DModel model;

	public void Initialize(int index, EditInfoViewModel editInfoVM, EditInfoCommand editCommand)
	{
		this.index = index;
		this.editCommand = editCommand;
	}

	/// <summary>Puts the model in this slot and gives back the one it held (or null).</summary>
	public DepartureCharacter3DModel ExchangeModel(DepartureCharacter3DModel next)
	{
		var previous = model;
		model = next;
		if (next != null && next.GameObject != null)
		{
			next.GameObject.transform.parent = transform;
			next.GameObject.transform.localPosition = Vector3.zero;
			next.GameObject.SetActive(true);
		}
		return previous == next ? null : previous;
	}

	void OnClick()
	{
		if (model != null && editCommand != null)
			editCommand.EnableEditMode(index, model.GameObject);
	}
}
