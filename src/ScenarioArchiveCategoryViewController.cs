/*
 * Shows the quest areas of one scenario category as a list. Init binds the view model's
 * ScenarioCategory to SelectCategory, which takes the Main, Sub or Event area list from
 * ScenarioArchiveData and passes it to SetItems to build the rows. A clicked row sends its area id
 * back to the view.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldaria;
using Jackpot;

public class ScenarioArchiveCategoryViewController : ScenarioArchiveListViewBaseController
{
    #region Definitions
    /// <summary>
    /// None has no case in SelectCategory, so selecting it leaves the current list as it is.
    /// </summary>
    public enum CategoryType
    {
        None,
        Main,
        Sub,
        Event,
    }
    #endregion Definitions

    #region Unity callbacks
    void Awake()
    {
        LoadItems(DefaultListItemPrefabPath);
    }
    #endregion Unity callbacks

    #region Method
    public override void Init(ScenarioArchiveView view, ScenarioArchiveViewModel viewModel)
    {
        base.Init(view, viewModel);

        viewModel.ScenarioCategory.Bind(SelectCategory);
    }

    protected override void OnClickItem(object data)
    {
        if (!this.IsEnable) return;

        // Each row's data is the QuestAreaMaster that SetItems passed to SetData, so this cast
        // recovers the clicked area.
        var viewItem = data as QuestAreaMaster;
        view.OnClickGroup(viewItem.id);
    }

    /// <summary>
    /// カテゴリ変更時に子カテゴリを更新する
    /// </summary>
    /// <param name="e">選択されたカテゴリ</param>
    void SelectCategory(object sender, PropertyChangedEventArgs<CategoryType> e)
    {
        switch (e.NewValue)
        {
            case CategoryType.Main:
                SetItems(ScenarioArchiveData.Instance.MainAreaMasters);
                break;
            case CategoryType.Sub:
                SetItems(ScenarioArchiveData.Instance.SubAreaMasters);
                break;
            case CategoryType.Event:
                SetItems(ScenarioArchiveData.Instance.EventMasters);
                break;
        }
    }

    void SetItems(List<QuestAreaMaster> masters)
    {
        // Hide runs before the empty check, so it also runs when the new list has no entries.
        Hide();

        // An empty list shows only the none-item label; rows are added and the grid repositioned
        // only when there is at least one master.
        if (masters.Count == 0)
        {
            noneItemLabel.SetActive(true);
            return;
        }

        noneItemLabel.SetActive(false);

        foreach (var master in masters)
        {
            this.SetData(master.Name, master);
        }

        this.grid.Reposition();
        this.ResetPosition();
    }
    #endregion Method
}
