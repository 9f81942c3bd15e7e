/*
 * Shows which sort is active and opens the sort dialog with the view model's current sort and
 * filter. Bound values are copied into fields so the dialog can start from them. When the dialog
 * closes, the chosen types are passed to the scene's command, which filters and sorts again.
 */
using Jackpot;
using Jalvezo.Common;
using System;
using UnityEngine;

public class AccessoryBoxHeaderView : MonoBehaviour {
    [SerializeField]
    private UILabel newestLabel;
    [SerializeField]
    private UILabel highestRarityLabel;
    [SerializeField]
    private UILabel slotCountOrderLabel;

    private AccessorySortUtil.Type currentSortType;
    private AccessoryWhereUtil.Type currentWhereType;

    public void Initialize(AccessoryBoxViewModel boxVM) {
        boxVM.currentSortType.Bind(OnChangedSortType);
        boxVM.currentWhereType.Bind(OnChangedWhereType);
    }

    public void OnSortBtn() {
        CustomPopup.Open("Default/Prefabs/UI/Common/AccessorySortDailog", go => {
            var sortDialog = go.GetComponent<AccessorySortDialog>();
            sortDialog.Initialize(currentSortType, currentWhereType, CloseSortDialog);
        });
    }

    private void OnChangedSortType(object sender, PropertyChangedEventArgs<AccessorySortUtil.Type> e) {
        currentSortType = (sender as BindableObject<AccessorySortUtil.Type>).Value;
        // Only the label for the active sort type is shown; any other type hides all three.
        newestLabel.gameObject.SetActive(currentSortType == AccessorySortUtil.Type.Newest);
        highestRarityLabel.gameObject.SetActive(currentSortType == AccessorySortUtil.Type.HighestRarity);
        slotCountOrderLabel.gameObject.SetActive(currentSortType == AccessorySortUtil.Type.SlotCountOrder);
    }

    private void OnChangedWhereType(object sender, PropertyChangedEventArgs<AccessoryWhereUtil.Type> e) {
        currentWhereType = (sender as BindableObject<AccessoryWhereUtil.Type>).Value;
    }

    private void CloseSortDialog(Jalvezo.Common.AccessoryWhereUtil.Type whereType, AccessorySortUtil.Type sortType) {
        // Reaches the command through the scene singleton, so the scene must be running.
        AccessoryBoxSceneController.Instance.Command.UpdateSortType(whereType, sortType);
        CustomPopup.Close();
    }
}
