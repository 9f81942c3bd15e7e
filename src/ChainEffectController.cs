/*
 * Shows an attack rate as a whole-number percentage. Set picks one of three layouts by how many
 * digits the percentage has, turns that layout on and the other two off, and writes the number
 * into that layout's label. All six serialized references must be assigned in the inspector,
 * because Set dereferences every one of them.
 */
using Jalvezo.Common;
using UnityEngine;

public class ChainEffectController : MonoBehaviour
{
	[SerializeField]
	[ObjectLabel("攻撃倍率が1桁の際に有効になるコンポーネント", typeof(GameObject))]
	private GameObject oneDigitComponent = null;

	[SerializeField]
	[ObjectLabel("攻撃倍率が2桁の際に有効になるコンポーネント", typeof(GameObject))]
	private GameObject twoDigitComponent = null;

	[SerializeField]
	[ObjectLabel("攻撃倍率が3桁の際に有効になるコンポーネント", typeof(GameObject))]
	private GameObject threeDigitComponent = null;

	[SerializeField]
	[ObjectLabel("攻撃倍率が1桁の際に表示されるラベル", typeof(UILabel))]
	private UILabel oneDigitLabel = null;

	[SerializeField]
	[ObjectLabel("攻撃倍率が2桁の際に表示されるラベル", typeof(UILabel))]
	private UILabel twoDigitLabel = null;

	[SerializeField]
	[ObjectLabel("攻撃倍率が3桁の際に表示されるラベル", typeof(UILabel))]
	private UILabel threeDigitLabel = null;

	public void Set(float rate)
	{
		UILabel label = null;
		// The cast truncates toward zero, so a rate of 1.257 gives 125 and a rate of 0.099 gives
		// 9; a negative rate also falls into the first branch.
		var percent = (int)(rate * 100);

		if (percent <= 9) {
			oneDigitComponent.SetActive(true);
			twoDigitComponent.SetActive(false);
			threeDigitComponent.SetActive(false);

			label = oneDigitLabel;
		} else if (9 < percent && percent <= 99) {
			oneDigitComponent.SetActive(false);
			twoDigitComponent.SetActive(true);
			threeDigitComponent.SetActive(false);

			label = twoDigitLabel;
		} else {
			oneDigitComponent.SetActive(false);
			twoDigitComponent.SetActive(false);
			threeDigitComponent.SetActive(true);

			label = threeDigitLabel;
		}

		label.text = percent.ToString();
	}
}
