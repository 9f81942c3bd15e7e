/*
 * Shows the label and its image only on screens taller than 1.7 times their width. The check runs
 * on Start and every frame, in edit mode as well, so resizing toggles them.
 */
using UnityEngine;
namespace Jalvezo.Common {
	[ExecuteInEditMode]
	public class ScenarioLabelController : MonoBehaviour {
		private const float ViewAspectBorder = 1.7f;

		[SerializeField]
		private GameObject label;
		private Utage.TextArea2D text;

		[SerializeField]
		private GameObject image;

		public void SetLabel(string text) {
			//非表示設定の時はアサインしてもスキップする
			if (label.activeSelf == false) return;
			this.text.text = text;
		}

		private bool CheckCanVisible() {
			// A 1136x640 screen gives 1.775 and shows them; a 1024x768 screen gives 1.33 and hides
			// them.
			float aspect = (float)Screen.height / (float)Screen.width;
			return (aspect > ViewAspectBorder);	//端末によってはUIの表示が邪魔する(5sを基準に設定)
		}

		void Start () {
			text = label.GetComponent<Utage.TextArea2D>();
			if (CheckCanVisible ()) {
				label.SetActive (true);
				image.SetActive (true);
			} else {
				label.SetActive (false);
				image.SetActive (false);
			}
		}

		void Update () {
			if (CheckCanVisible ()) {
				label.SetActive (true);
				image.SetActive (true);
			} else {
				label.SetActive (false);
				image.SetActive (false);
			}
		}
	}
}
