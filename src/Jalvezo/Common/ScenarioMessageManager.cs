/*
 * Routes message text and font size to one of two text areas, top-left or centered, chosen by
 * isCenter. Start fetches both text components, so the setters need it to have run first.
 */
using UnityEngine;

namespace Jalvezo.Common {
	public class ScenarioMessageManager : MonoBehaviour {
		[SerializeField]
		private float defaultFontSize = 24f;
		[SerializeField]
		private float defaultShoutFontSize = 36f;

		[SerializeField]
		private GameObject topLeft;
		[SerializeField]
		private GameObject center;

		private Utage.TextArea2D textTopLeft;
		private Utage.TextArea2D textCenter;
	
		private bool isCenter;

		public float FontSize{
			get{ return defaultFontSize;}
		}

		public float ShoutFontSize{
			get{ return defaultShoutFontSize;}
		}

		public void ChangeTextPosition(bool isCenter){
			// Repeated calls with the same value do nothing; a real switch blanks the outgoing
			// area's text and swaps which object is active.
			if (this.isCenter == isCenter) {
				return;
			}
			this.isCenter = isCenter;
			if (this.isCenter) {
				//一旦消去
				textTopLeft.text = string.Empty;
				topLeft.SetActive (false);
				center.SetActive (true);
			} else {
				textCenter.text = string.Empty;
				center.SetActive (false);
				topLeft.SetActive (true);
			}
		}

		public void SetFontSize(float size) {
			if (isCenter) {
				textCenter.Size = size;
			} else {
				textTopLeft.Size = size;
			}
		}

		/// <summary>
		/// length is passed through as the active area's LengthOfView, together with the text data.
		/// </summary>
		public void SetText(Utage.TextData text,int length) {
			if (isCenter) {
				textCenter.TextData = text;
				textCenter.LengthOfView = length;
			} else {
				textTopLeft.TextData = text;
				textTopLeft.LengthOfView = length;
			}
		}

		// Use this for initialization
		void Start () {
			isCenter = false;
			textTopLeft = topLeft.GetComponent<Utage.TextArea2D>();
			textCenter = center.GetComponent<Utage.TextArea2D>();
		}
	}
}
