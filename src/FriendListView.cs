/*
 * Fills the friend list screen from the view model's bindings. A count change updates the label,
 * an Edit rebuilds every row from the prefab and shows the first page, and an Update refreshes
 * each row's cheer-sent mark. Rows are kept hidden in the base class's listItems under
 * stockParent, and ReplaceList moves one page of them into the grid. The page controller calls
 * PagingFriendList when the player turns a page.
 */
using System.Collections.Generic;
using Jackpot;
using Jalvezo.Common;
using Jalvezo.Utils;
using Peldaria;
using UnityEngine;

/// <summary>
/// The friend list: the count of friends, and their rows in pages, each with its cheer button
/// (greyed once the day's cheer is sent).
/// </summary>
public class FriendListView : FriendListViewBase
{
    private static readonly string ListItemPrefab = "Default/Prefabs/UI/Friend/FriendListItem";
    /// <summary>
    /// Pages count from 1, matching ReplaceList's (pageIndex - 1) * rowCountPerPage.
    /// </summary>
    private static readonly int FirstPageIndex = 1;

    [SerializeField]
    private UILabel friendCountLabel;

    [SerializeField]
    private UILabel anyFriendMessage;

    [SerializeField]
    private ListPageController listPageController;

    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private UIGrid grid;

    /// <summary>
    /// Rows on one page; it also divides the friend count into the page total.
    /// </summary>
    [SerializeField]
    private int rowCountPerPage = 20;

    public void Initialize()
    {
        this.anyFriendMessage.gameObject.SetActive(false);
    }

    public void OnChangeFriendCount(object sender, PropertyChangedEventArgs<int> e)
    {
        this.friendCountLabel.text = (sender as BindableObject<int>).Value.ToString();
    }

    /// <summary>A new list (Edit) makes the rows again and shows the first page.</summary>
    public void OnUpdateFriendList(object sender, ListChangedEventArgs<FriendWithPersonInfo> e)
    {
        if (e.Kind != ListChangedEventKind.Edit)
        {
            return;
        }
        // Old rows are destroyed first, so an Edit never mixes rows from the previous list into
        // the new one.
        this.ResetListItem();
        var friendList = (sender as BindableList<FriendWithPersonInfo>).AsList();
        // The empty message shows only for a list with no friends; Initialize hides it at first.
        this.anyFriendMessage.gameObject.SetActive(friendList.Count == 0);
        foreach (var friend in friendList)
        {
            var obj = Unity.LoadPrefab(ListItemPrefab);
            var row = obj.GetComponent<FriendListRowView>();
            row.Initialize(friend.person, ProfileSceneController.WhereOpenedProfile.FriendList);
            row.IsAlreadySent = friend.is_cp_sent_daily;
            // Each row starts hidden under stockParent; only PagingFriendList moves it into the
            // grid.
            obj.SetActive(false);
            obj.transform.parent = this.stockParent;
            this.listItems.Add(obj);
        }
        // Example: 45 friends at 20 per page give ceil(2.25) = 3 pages; 0 friends still give 1
        // page, so the controller always has a page to show.
        var totalPage = Mathf.Max(1, Mathf.CeilToInt((float)friendList.Count / (float)this.rowCountPerPage));
        this.listPageController.Init(totalPage, this.PagingFriendList);
        this.PagingFriendList(FirstPageIndex);
        this.scrollView.ResetPosition();
    }

    /// <summary>One friend changed (Update): its row shows whether the day's cheer is sent.</summary>
    public void OnUpdateFriendListRow(object sender, ListChangedEventArgs<FriendWithPersonInfo> e)
    {
        if (e.Kind != ListChangedEventKind.Update)
        {
            return;
        }
        foreach (var friend in (sender as BindableList<FriendWithPersonInfo>).AsList())
        {
            // Rows are matched by person id; a friend with no row is skipped.
            var row = this.listItems.Find(item => item.GetComponent<FriendListRowView>().Person.id == friend.person.id);
            if (row != null)
            {
                row.GetComponent<FriendListRowView>().IsAlreadySent = friend.is_cp_sent_daily;
            }
        }
    }

    public void OnClickBackButton()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.Friend);
    }

    private void PagingFriendList(int pageIndex)
    {
        this.ReplaceList(this.grid, pageIndex, this.rowCountPerPage);
    }
}
