/*
 * Switches the message window's sprite to match a WindowType. For Shout only, it also shakes the
 * window's grandparent object through a ScenarioObjectQuaker, which is kept until the next
 * SetWindow call.
 */
using UnityEngine;

namespace Jalvezo.Common {
	public class MessageWindowManager : MonoBehaviour {
		public enum WindowType {
			None = 0,
			NormalLeft,
			NormalCenter,
			NormalRight,
			ThinkLeft,
			ThinkCenter,
			ThinkRight,
			Shout,
			Narration,
			TypeMax,
		}

		[SerializeField]
		private Sprite normalLeft;
		[SerializeField]
		private Sprite normalCenter;
		[SerializeField]
		private Sprite normalRight;
		[SerializeField]
		private Sprite thinkLeft;
		[SerializeField]
		private Sprite thinkCenter;
		[SerializeField]
		private Sprite thinkRight;
		[SerializeField]
		private Sprite Shout;
		[SerializeField]
		private Sprite narration;
		[SerializeField]
		private Utage.Sprite2D window;

		private ScenarioObjectQuaker quaker = null;

		public void SetWindow(WindowType type) {
			// Stop restores the shaken object's position, so a leftover shout shake cannot leave
			// the window displaced or run alongside a new one.
			if(quaker != null) {
				//一応ウィンドウのシェイクが残っていたら止める
				quaker.Stop();
				quaker = null;
			}

			// None and TypeMax fall through with the sprite unchanged, but any shake is still
			// stopped.
			switch (type) {
			case WindowType.NormalLeft:
				window.Sprite = normalLeft;
				break;
			case WindowType.NormalCenter:
				window.Sprite = normalCenter;
				break;
			case WindowType.NormalRight:
				window.Sprite = normalRight;
				break;
			case WindowType.ThinkLeft:
				window.Sprite = thinkLeft;
				break;
			case WindowType.ThinkCenter:
				window.Sprite = thinkCenter;
				break;
			case WindowType.ThinkRight:
				window.Sprite = thinkRight;
				break;
			case WindowType.Shout:
				window.Sprite = Shout;
				// Shakes for 0.5 s at 0.05 per frame on each axis; reflectTime 0.05 gives count
				// max(1, 1) = 1, so the range is ±0.05.
				quaker = ScenarioObjectQuaker.Attach (window.transform.parent.parent.gameObject, 0.5f, 0.05f, 0.05f, 0.05f);
				break;
			case WindowType.Narration:
				window.Sprite = narration;
				break;
			}
		}
	}
}
