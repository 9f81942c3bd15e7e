using UnityEngine;

/// <summary>
/// The result screen's upper part: the rewards first, then (after the reward step) the score.
/// </summary>
public class ResultUpperContentController : MonoBehaviour
{
	[SerializeField]
	private GameObject rewardContent;

	[SerializeField]
	private GameObject scoreContent;

	void Awake()
	{
		rewardContent.SetActive(true);
		scoreContent.SetActive(false);
	}

	public void ChangeViewStatus()
	{
		rewardContent.SetActive(false);
		scoreContent.SetActive(true);
	}
}
