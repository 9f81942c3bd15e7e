/*
 * Shows the label for the current accessory sort order whenever a bindable sort type changes,
 * keeping at most one of the three labels active.
 */
using Jackpot;
using Jalvezo.Common;
using UnityEngine;

public class AccessorySortButtonViewController : MonoBehaviour
{
	[SerializeField]
	[ObjectLabelAttribute("新着順のラベル", typeof(GameObject))]
	protected GameObject newestLabel;
	[SerializeField]
	[ObjectLabelAttribute("レアリティのラベル", typeof(GameObject))]
	protected GameObject highestRarityLabel;
	[SerializeField]
	[ObjectLabelAttribute("スロット数のラベル", typeof(GameObject))]
	protected GameObject slotCountOrderLabel;

	protected AccessorySortUtil.Type currentSortType;
	protected AccessoryWhereUtil.Type currentWhereType;

	public void OnChangedSortType(object sender, PropertyChangedEventArgs<AccessorySortUtil.Type> e)
	{
		// The new value is read from the sender, which must be a BindableObject of the sort type;
		// any other sender makes the cast yield null and the access throw.
		currentSortType = (sender as BindableObject<AccessorySortUtil.Type>).Value;
		newestLabel.SetActive(currentSortType == AccessorySortUtil.Type.Newest);
		highestRarityLabel.SetActive(currentSortType == AccessorySortUtil.Type.HighestRarity);
		slotCountOrderLabel.SetActive(currentSortType == AccessorySortUtil.Type.SlotCountOrder);
	}
}
