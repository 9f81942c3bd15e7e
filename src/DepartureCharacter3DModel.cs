using UnityEngine;

/// <summary>
/// A character model loaded for the departure screen, placed in a slot or parked out of sight.
/// </summary>
public class DepartureCharacter3DModel
{
	public GameObject GameObject { get; private set; }

	public DepartureCharacter3DModel(GameObject model)
	{
		GameObject = model;
	}
}
