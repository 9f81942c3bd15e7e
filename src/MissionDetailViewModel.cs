/*
 * View model for the mission detail scene: the bindable mission list and the selected tab, which
 * starts at -1 so no tab counts as selected.
 */
using Jackpot;
using Peldaria;

public class MissionDetailViewModel
{
    public MissionDetailViewModel()
    {
        MissionList = new BindableList<MissionProgress>();
        CurrentTabIndex = new BindableObject<int>(-1);
    }

    /// <summary>
    /// ミッション情報
    /// </summary>
    public BindableList<MissionProgress> MissionList { get; private set; }

    public BindableObject<int> CurrentTabIndex { get; private set; }
}
