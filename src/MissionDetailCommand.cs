/*
 * Applies changes to the mission detail view model: the selected tab index is set through its
 * bindable value, and the mission list is replaced through its Edit call.
 */
using System.Collections.Generic;
using Peldaria;

public class MissionDetailCommand
{
    private MissionDetailViewModel viewModel;

    #region Constructor

    public MissionDetailCommand(MissionDetailViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    #endregion

    #region Function

    public void UpdateCurrentTabIndex(int index)
    {
        viewModel.CurrentTabIndex.Value = index;
    }

    public void UpdateList(List<MissionProgress> list)
    {
        viewModel.MissionList.Edit(list);
    }

    #endregion
}
