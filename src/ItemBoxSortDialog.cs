/*
 * Sort and filter dialog for the item box. Toggles are matched to enum values by their position in
 * each list, so the toggle order must follow the enum order. Choices are kept locally and are
 * applied only when the dialog closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemBoxSortDialog : MonoBehaviour {

    public const string PrefabPath = "Default/Prefabs/UI/ItemBox/ItemBoxSortDialog";

    /// <summary>
    /// 並び順のトグル
    /// </summary>
    [SerializeField]
    private List<UIToggle> sortToggles;

    /// <summary>
    /// 絞込のトグル
    /// </summary>
    [SerializeField]
    private List<UIToggle> whereToggles;

    private ItemBoxSortUtil.Type currentSortType;
    private ItemBoxWhereUtil.Type currentWhereType;
    private System.Action closeAction;

    public void Initialize(ItemBoxSortUtil.Type currentSortType, ItemBoxWhereUtil.Type currentWhereType, System.Action closeAction) {
        this.closeAction = closeAction;
        this.sortToggles[(int)currentSortType].value = true;
        this.whereToggles[(int)currentWhereType].value = true;
        this.currentSortType = currentSortType;
        this.currentWhereType = currentWhereType;
    }

    /// <summary>
    /// 並び順の変更
    /// </summary>
    /// <param name="handleToggle"></param>
    public void ChangedSortType(UIToggle handleToggle) {
        // The pressed toggle's list index becomes the sort type; for example, the second toggle
        // gives the value 1.
        var sortType = (ItemBoxSortUtil.Type)sortToggles.FindIndex(toggle => toggle == handleToggle);
        this.currentSortType = sortType;
    }

    /// <summary>
    /// 絞込の変更
    /// </summary>
    /// <param name="handleToggle"></param>
    public void ChangedWhereType(UIToggle handleToggle) {
        var whereType = (ItemBoxWhereUtil.Type)whereToggles.FindIndex(toggle => toggle == handleToggle);
        this.currentWhereType = whereType;
    }

    #region event_button

    public void OnCloseBtn() {
        // UpdateSortType returns early when both types are unchanged, then the popup closes.
        ItemBoxSceneController.Instance.Command.UpdateSortType(currentWhereType, currentSortType);
        this.closeAction();
    }

    #endregion event_button
}
