/*
 * Displays missions in three tabs (daily, normal, cleared), paged 20 rows at a time over a fixed
 * pool of row views. Initialize builds the row pool, shows the mission points and passes the list
 * to the command. When the bound MissionList reports an Edit, each mission is sorted into one tab
 * list and the Daily tab is selected. A tab change stores the index, redraws page 1 and rebuilds
 * the pager. Page changes from the pager redraw rows only. Tab clicks go through the command
 * rather than changing the view directly, so the view model stays the source of the current tab.
 */
using UnityEngine;
using Jalvezo.Utils;
using Jackpot;
using Jalvezo.Common;
using System.Collections.Generic;
using Peldaria;

public class MissionDetailView : MonoBehaviour
{
    /// <summary>
    /// Values start at 1 and match the tab button order: Daily uses onTabs[0], Normal onTabs[1],
    /// Cleared onTabs[2].
    /// </summary>
    public enum TabStatus
    {
        Daily = 1,
        Normal,
        Cleared
    };

    private const string DetailItemPrefabPath = "Default/Prefabs/UI/MissionDetail/MissionDetailItem";

    [SerializeField] private UIScrollView scrollView;
    [SerializeField] private ListPageController pageController;
    [SerializeField] private UIGrid grid;
    [SerializeField] private UILabel pointLabel;

    private static readonly int MaxRowCountPerPage = 20;
    private static readonly int firstPageNum = 1;

    /// <summary>
    /// Holds a TabStatus value as an int; any value other than Daily or Normal selects the cleared
    /// list when drawing.
    /// </summary>
    private int currentTabIndex = 0;

    [SerializeField]
    private List<GameObject> onTabs = new List<GameObject>();

    private List<MissionProgress> ClearedList = new List<MissionProgress>();
    private List<MissionProgress> DailyList = new List<MissionProgress>();
    private List<MissionProgress> NormalList = new List<MissionProgress>();

    /// <summary>
    /// A fixed pool of MaxRowCountPerPage rows, reused for every page and tab; rows beyond the data
    /// are hidden instead of destroyed.
    /// </summary>
    private List<MissionDetailItemView> viewList = new List<MissionDetailItemView>();

    public void Initialize(List<MissionProgress> list)
    {
        CreateRowInstance();
        pointLabel.text = User.Instance.PersonInfo.mission_point.ToString();
        MissionDetailSceneController.Instance.Command.UpdateList(list);
    }

    public void OnClickDaily()
    {
        MissionDetailSceneController.Instance.Command.UpdateCurrentTabIndex((int)MissionDetailView.TabStatus.Daily);
    }

    public void OnClickNormal()
    {
        MissionDetailSceneController.Instance.Command.UpdateCurrentTabIndex((int)MissionDetailView.TabStatus.Normal);
    }

    public void OnClickClear()
    {
        MissionDetailSceneController.Instance.Command.UpdateCurrentTabIndex((int)MissionDetailView.TabStatus.Cleared);
    }

    public void OnClickBack()
    {
        SceneManager.CloseModalScene();
    }

    /// <summary>
    /// Kinds other than Edit are ignored. Rewarded status takes priority over group, so a rewarded
    /// daily mission goes to the cleared tab.
    /// </summary>
    public void OnUpdateMissionList(object sender, ListChangedEventArgs<MissionProgress> e)
    {
        if (e.Kind != ListChangedEventKind.Edit)
        {
            return;
        }

        List<MissionProgress> list = (sender as BindableList<MissionProgress>).AsList();

        foreach (MissionProgress item in list)
        {
            if (item.status == MissionProgressStatus.rewarded)
            {
                ClearedList.Add(item);
            }
            else if (item.MissionMaster.mission_group == MissionGroup.daily)
            {
                DailyList.Add(item);
            }
            else
            {
                NormalList.Add(item);
            }
        }

        // Selecting Daily after sorting triggers OnUpdateTabIndx, which draws the first page and
        // sets up the pager.
        MissionDetailSceneController.Instance.Command.UpdateCurrentTabIndex((int)TabStatus.Daily);
    }

    public void OnUpdateTabIndx(object sender, PropertyChangedEventArgs<int> e)
    {
        this.currentTabIndex = e.NewValue;
        this.UpdateMissionListParam(firstPageNum, true);
        SwitchTabButtonDisplay();
    }

    private void SwitchTabButtonDisplay()
    {
        for(int i = 0; i < onTabs.Count; i++)
        {
            // Shows only the highlight whose position matches the tab value; with the initial
            // index of -1 none is shown.
            onTabs[i].SetActive(((i + 1 == this.currentTabIndex) ? true : false));
        }
    }

    private void OnChangePage(int pageNum)
    {
        this.UpdateMissionListParam(pageNum);
    }

    /// <summary>
    /// Fills the pool once, then marks the scene ready to fade in, so the fade waits until the rows
    /// exist.
    /// </summary>
    private void CreateRowInstance()
    {
        for (int i = 0; i < MaxRowCountPerPage; i++)
        {
            var itemController = Unity.LoadPrefab(DetailItemPrefabPath).GetComponent<MissionDetailItemView>();
            viewList.Add(itemController);
            grid.AddChild(itemController.transform);
            itemController.transform.localScale = Vector3.one;
			itemController.transform.localPosition = Vector3.zero;
        }

        SceneManager.IsReadyFadeIn = true;
    }

    /// <summary>
    /// Draws one page of the current tab's list into the row pool. With 25 missions and page 2:
    /// start is 20, end is 39 and is clamped to 24, so rows 0 to 4 are shown and rows 5 to 19 are
    /// hidden. For an empty list end becomes -1 and every row is hidden.
    /// </summary>
    private void UpdateMissionListParam(int page, bool isInitPager = false)
    {
        List<MissionProgress> viewTargetList;
        int dataCount = 0;
        if(currentTabIndex == (int)TabStatus.Daily)
        {
            viewTargetList = this.DailyList;
        }  
        else if(currentTabIndex == (int)TabStatus.Normal)
        {
            viewTargetList = this.NormalList;
        }
        else
        {
            viewTargetList = this.ClearedList;
        }
        dataCount = viewTargetList.Count;

        int start = (page - 1) * MaxRowCountPerPage;
        int end = start + MaxRowCountPerPage - 1;
        if (end >= dataCount)
        {
            end = dataCount - 1;
        }

        for (int i = 0; i < MaxRowCountPerPage; i++)
        {
            viewList[i].gameObject.SetActive(start + i <= end);
            if (start + i <= end)
            {
                viewList[i].Initialize(viewTargetList[start + i]);
            } 
        }

        // The page count rounds up: 25 items give 25/20 = 1 plus 1 for the remainder, so 2 pages;
        // 40 give exactly 2. An empty list still reports 1 page.
        if (isInitPager)
        {
            int pageNum = 1;
            if (viewTargetList.Count > 0)
            {
                var totalPageNum = viewTargetList.Count;
                pageNum = totalPageNum / MaxRowCountPerPage + (totalPageNum % MaxRowCountPerPage == 0 ? 0 : 1);
            }
            pageController.Init(pageNum, OnChangePage);
        }

        // The grid is laid out again and the scroll view reset, so that hiding or showing rows
        // does not leave gaps or an old scroll offset.
        grid.repositionNow = true;
        grid.Reposition();
        scrollView.ResetPosition();      
    }
}
