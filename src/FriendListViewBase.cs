using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A paged list of friend rows: all the rows are made at once and kept, hidden, under stockParent;
/// ReplaceList moves the rows of one page into the grid and shows them.
/// </summary>
public class FriendListViewBase : MonoBehaviour
{
    [SerializeField]
    protected Transform stockParent;

    protected List<GameObject> listItems = new List<GameObject>();

    /// <summary>Destroys every row made.</summary>
    protected void ResetListItem()
    {
        foreach (var item in listItems)
        {
            Destroy(item);
        }
        listItems.Clear();
    }

    /// <summary>Shows page pageIndex (from 1) of rowCountPerPage rows in the grid.</summary>
    protected void ReplaceList(UIGrid grid, int pageIndex, int rowCountPerPage)
    {
        var first = (pageIndex - 1) * rowCountPerPage;
        for (int i = 0; i < listItems.Count; i++)
        {
            var item = listItems[i];
            var onPage = first <= i && i < first + rowCountPerPage;
            item.transform.parent = onPage ? grid.transform : stockParent;
            item.SetActive(onPage);
        }
        grid.Reposition();
    }
}
