/*
 * Turns touches on the backlog list into either scrolling or a close request. A drag that travels
 * past dragLen scrolls the list by each frame's movement. A release whose start and end points
 * stay close sends methodName to target through SendMessage.
 */
using UnityEngine;

using Utage;

namespace Jalvezo.Common
{
	/// <summary>
	/// バックログ画面でのタッチ処理
	/// Utage.BackLogTouchHandlerの刷新版
	/// </summary>
	public class BackLogTouchHandler : MonoBehaviour {
		[SerializeField]
		private AdvUiManager uiManager;

		[SerializeField]
		private ListView listView;

		[SerializeField, ObjectLabel("閉じるイベントの通知対象", typeof(MonoBehaviour))]
		private MonoBehaviour target;

		[SerializeField, StringLabel("閉じるイベントのメソッド名")]
		private string methodName = "OnTapBack";

		private bool isScrolled;
		private Vector2 lastPoint;

		/// <summary>
		/// 無反応から復帰  
		/// </summary>
		private static readonly float TouchEnableScara = 0.02f;

		/// <summary>
		/// Drag distance needed before scrolling starts; it is compared squared, so 0.2 means a
		/// squared move above 0.04.
		/// </summary>
		[SerializeField]
		private float dragLen = 0.2f;

		void OnTouchDown(TouchData2D touch)
		{
			isScrolled = false;
			lastPoint = touch.TouchPoint;
		}

		void OnTouchUp(TouchData2D touch)
		{
			if (isScrolled) {
				listView.ScrollEnd();
			}

			//ゆっくりswipe出来るようにscreen全体の2%のタッチ判定外だったら=swipe判定
			float length = Vector2.SqrMagnitude (touch.StartPoint - touch.LastPoint);
			// The squared distance is compared with 0.02 directly, so a release within about 0.14
			// units of the start counts as a tap.
			if (length <= TouchEnableScara) {
				target.SendMessage (methodName);
			}
		}

		void OnDrag(TouchData2D touch)
		{
			if (listView.IsScrollEnable() == false) return;

			if (isScrolled == false) {
				Vector2 dif = touch.TouchPoint - touch.StartPoint;
				if (dif.sqrMagnitude > dragLen * dragLen) {
					isScrolled = true;
				}
			}

			if (isScrolled) {
				Vector2 diff = touch.TouchPoint - lastPoint;
				// If Scroll returns false, the touch is cancelled, which ends this drag.
				if (!listView.Scroll(diff)) {
					touch.Cancel();
				}
			}

			lastPoint = touch.TouchPoint;
		}
	}
}
