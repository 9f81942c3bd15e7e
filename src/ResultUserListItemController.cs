using UnityEngine;
using Peldaria;

/// <summary>
/// One player who played with this one, on the result's friend request step: name and level,
/// a mark for a first encounter or a friend, and a check toggled by a tap (not on friends) to
/// send a friend request. Its icon slides in, then the request step is told.
/// </summary>
public class ResultUserListItemController : MonoBehaviour
{
	private static readonly float TransitionTime = 0.3f;

	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private GameObject firstEncountMark;
	[SerializeField]
	private GameObject friendMark;
	[SerializeField]
	private GameObject checkMark;

	private bool isFriend;
	private bool isTransition;
	private float elapsed;

	public SimplePerson Helper { get; private set; }

	public bool IsTouched { get; private set; }

	public void Init(SimplePerson person, bool isFirstEncount, bool isFriend)
	{
		Helper = person;
		this.isFriend = isFriend;
		IsTouched = false;
		nameLabel.text = person.name;
		levelLabel.text = person.level.ToString();
		firstEncountMark.SetActive(isFirstEncount);
		friendMark.SetActive(isFriend);
		checkMark.SetActive(false);
		gameObject.SetActive(true);
	}

	public void StartTransition()
	{
		elapsed = 0f;
		isTransition = true;
	}

	void Update()
	{
		if (!isTransition)
			return;
		elapsed += Time.deltaTime;
		transform.localScale = Vector3.one * Mathf.Clamp01(elapsed / TransitionTime);
		if (elapsed < TransitionTime)
			return;
		isTransition = false;
		var parent = GetComponentInParent<ResultFriendRequestController>();
		if (parent != null)
			parent.EndTransition();
	}

	void OnClick()
	{
		if (Helper == null || isFriend)
			return;
		IsTouched = !IsTouched;
		checkMark.SetActive(IsTouched);
	}
}
