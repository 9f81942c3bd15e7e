/*
 * Shows one evolve-material slot: given an item master, it renders the thumbnail and an
 * owned/required label such as 3/5; without one, it blanks both.
 */
using Peldaria;
using UnityEngine;

public class EvolveMaterialSlotView : MonoBehaviour {

	const string AmountLabelFormat = "{0}/{1}";

	[SerializeField] ItemThumbnailController thumbView;
	[SerializeField] UILabel amount;

	public void Initialize(ItemMaster itemMaster = null, int possessionNum = 0, int necessaryNum = 0) {
		if (itemMaster != null) {
			thumbView.SetData (itemMaster);
			amount.text = string.Format (AmountLabelFormat, possessionNum, necessaryNum);
		} else {
			thumbView.SetEmpty ();
			amount.text = string.Empty;
		}
	}
}
