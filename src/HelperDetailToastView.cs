using UnityEngine;

/// <summary>
/// The toast shown on a long press of a helper: the person's details with its leader character
/// (and the leader's auto skill, which a helper brings into the quest), level and comment.
/// </summary>
public class HelperDetailToastView : MonoBehaviour
{
	[SerializeField]
	private OtherPersonDetailToastView personDetail;

	[SerializeField]
	private UILabel levelLabel;

	[SerializeField]
	private UILabel commentLabel;

	public void Initialize(Helper helper)
	{
		personDetail.Initialize(helper.Name, helper.Leader, true);
		levelLabel.text = helper.Level.ToString();
		commentLabel.text = helper.Comment ?? string.Empty;
	}
}
