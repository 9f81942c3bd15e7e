using UnityEngine;

/// <summary>
/// The three stars of a stage button, one lit for each cleared mission.
/// </summary>
public class MissionStarsController : MonoBehaviour
{
	[SerializeField]
	private GameObject star1;
	[SerializeField]
	private GameObject star2;
	[SerializeField]
	private GameObject star3;

	public void Clear()
	{
		Set3Stars(new bool[3]);
	}

	public void Set3Stars(bool[] stars)
	{
		var objects = new GameObject[] { star1, star2, star3 };
		for (int i = 0; i < objects.Length; i++)
		{
			objects[i].SetActive(stars != null && i < stars.Length && stars[i]);
		}
	}
}
