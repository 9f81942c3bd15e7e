/*
 * Sets the name label sprite from a NameLabelType; None clears it to no sprite.
 */
using UnityEngine;

namespace Jalvezo.Common
{
	public class NameLabelManager : MonoBehaviour {
		public enum NameLabelType {
			None = 0,
			Normal,
			Enemy,
			TypeMax,
		}

		[SerializeField]
		private Sprite normalLable;
		[SerializeField]
		private Sprite enemyLable;
		[SerializeField]
		private Utage.Sprite2D Label;

		public void SetNameLabel(NameLabelType type) {

			// TypeMax matches no case and leaves the current sprite in place.
			switch (type) {
			case NameLabelType.None:
				Label.Sprite = null;
				break;
			case NameLabelType.Normal:
				Label.Sprite = normalLable;
				break;
			case NameLabelType.Enemy:
				Label.Sprite = enemyLable;
				break;
			}
		}
	}
}
