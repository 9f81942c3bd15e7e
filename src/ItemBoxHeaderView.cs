/*
 * Keeps the item box header in step with the view model. It stores the current sort and where
 * types as they change, shows only the label for the active sort order and hands both types to the
 * sort dialog it opens.
 */
using Jackpot;
using UnityEngine;

public class ItemBoxHeaderView : MonoBehaviour {

    /// <summary>
    /// ラベル：新着順
    /// </summary>
    [SerializeField]
    private UILabel newestLabel;

    /// <summary>
    /// ラベル：レア度順
    /// </summary>
    [SerializeField]
    private UILabel highestRarityLabel;


    private ItemBoxSortUtil.Type currentSortType;

    private ItemBoxWhereUtil.Type currentWhereType;

    public void Initialize(ItemBoxViewModel boxVM) {
        // The stored types change only through these bindings, so the scene initializes this view
        // before loading items.
        boxVM.CurrentSortType.Bind(OnChangedSortType);
        boxVM.CurrentWhereType.Bind(OnChangedWhereType);
    }

    #region event_button

    /// <summary>
    /// ソートダイアログへ
    /// </summary>
    public void OnSortBtn() {
        CustomPopup.Open(
            ItemBoxSortDialog.PrefabPath,
            go => go.GetComponent<ItemBoxSortDialog>().Initialize(currentSortType, currentWhereType, () => CustomPopup.Close())
        );
    }

    #endregion pvt

    #region pvt

    private void OnChangedSortType(object sender, PropertyChangedEventArgs<ItemBoxSortUtil.Type> e) {
        this.currentSortType = (sender as BindableObject<ItemBoxSortUtil.Type>).Value;
        // Exactly one label shows for Newest or HighestRarity; any other sort type hides both.
        newestLabel.gameObject.SetActive(currentSortType == ItemBoxSortUtil.Type.Newest);
        highestRarityLabel.gameObject.SetActive(currentSortType == ItemBoxSortUtil.Type.HighestRarity);
    }

    private void OnChangedWhereType(object sender, PropertyChangedEventArgs<ItemBoxWhereUtil.Type> e) {
        this.currentWhereType = (sender as BindableObject<ItemBoxWhereUtil.Type>).Value;
    }

    #endregion pvt
}
