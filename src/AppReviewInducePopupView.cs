using UnityEngine;

/// <summary>
/// Asks the player to review the app; "review" opens the store page (OpenStoreUrl) for the point
/// it was shown at, either button closes the popup.
/// </summary>
public class AppReviewInducePopupView : MonoBehaviour
{
	public const string PrefabPath = "Default/Prefabs/UI/Common/AppReviewInducePopup";

	[SerializeField]
	private LocalizeLabel messageLabel;

	private OpenStoreUrl.InduePoint point;

	public void InitView(OpenStoreUrl.InduePoint key)
	{
		point = key;
		if (messageLabel != null) {
			messageLabel.Translate(Jalvezo.Common.DictionaryKeys.Common.DoReview);
		}
	}

	public void OnClickReview()
	{
		OpenStoreUrl.Open(point);
		CustomStackPopupManager.Instance.Close();
	}

	public void OnClickLater()
	{
		CustomStackPopupManager.Instance.Close();
	}
}
