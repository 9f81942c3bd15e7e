/*
 * Lists the player's Facebook friends who also play, in pages, or shows a data link panel when
 * there is no linked friend list. Initialize binds the list handler and fills the list from a
 * stored persons response, if there is one. OnClickDataLink links Facebook, requests the persons,
 * and pushes the matched friends through the command. Every Edit of the list clears the old rows,
 * builds a row object for each friend under the base class's stockParent, and sets up paging,
 * which shows the first page.
 */
using System.Collections.Generic;
using UnityEngine;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

public class FacebookListView : FriendListViewBase
{
    [ObjectLabel("フレンドがいない場合のメッセージ", typeof(UILabel))]
    [SerializeField]
    private UILabel anyFriendMessage;

    [SerializeField]
    [ObjectLabel("ページングの制御コンポーネント", typeof(ListPageController))]
    private ListPageController listPageController;

    private FacebookListViewModel viewModel;
    private FacebookListCommand command;

    [SerializeField]
    [IntLabel("ページングの最大ページ数")]
    private int maxPage = 1;

    [SerializeField]
    [IntLabel("１ページに表示する件数")]
    private int rowCountPerPage = 20;

    [SerializeField]
    [ObjectLabel("スクロールビュー", typeof(UIScrollView))]
    private UIScrollView scrollView;

    [ObjectLabel("グリッド", typeof(UIGrid))]
    [SerializeField]
    private UIGrid grid;

    [ObjectLabel("データ連携関連表示コンテナ", typeof(GameObject))]
    [SerializeField]
    private GameObject dataLinkContainer;

    [ObjectLabel("スクロールビューコンテナ", typeof(GameObject))]
    [SerializeField]
    private GameObject scrollViewContainer;

    private static readonly string ListItemPrefab = "Default/Prefabs/UI/Friend/FacebookListItem";
    private static readonly int FirstPageIndex = 1;

    /// <summary>
    /// Set to the page shown last by PagingFriendList.
    /// </summary>
    private int nowPageIndex = FirstPageIndex;

    public void Initialize(FacebookListViewModel viewModel, FacebookListCommand command)
    {
        this.viewModel = viewModel;
        this.command = command;

        this.viewModel.FriendList.Bind(OnUpdateFriendList);
        this.anyFriendMessage.gameObject.SetActive(false);

        // A null list means there is neither a stored response nor a loaded Facebook friend list,
        // so the data link panel is shown in place of the list.
        var persons = ApiResponseHelper.GetResponseInstance<FacebookPersonsResponse>(true);
        List<FacebookUser> linkedFriendList = null;
        if (persons != null)
        {
            linkedFriendList = FacebookListUtil.CreateLinkedFriends(persons);
        }

        if (linkedFriendList != null)
        {
            SetActiveDataLink(false);
            command.UpdateFriendList(linkedFriendList);
        }
        else
        {
            SetActiveDataLink(true);
        }
    }

    public void OnClickBackButton()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.Friend);
    }

    public void OnClickDataLink()
    {
        DataLinkUIManager.Instance.DirectLink(DataLinkServiceType.Facebook, (DataLinkResult result) =>
            {
                if (result.Error != DataLinkErrorType.None || result.Facebook == null)
                {
                    return;
                }

                ApiRequest.Call<FacebookPersonsResponse>(FacebookListUtil.CreateFacebookPersonsParam(),
                    (response) =>
                {
                    // The data link panel is hidden as soon as the response arrives, before the
                    // list is built.
                    SetActiveDataLink(false);

                    var res = new FacebookPersonsResponse(response);

                    var list = FacebookListUtil.CreateLinkedFriends(res);
                    this.command.UpdateFriendList(list); 
                });
            });
    }

    /// <summary>
    /// The data link panel and the scroll view are shown in turn, never together.
    /// </summary>
    private void SetActiveDataLink(bool enabled)
    {
        this.dataLinkContainer.SetActive(enabled);
        this.scrollViewContainer.SetActive(!enabled);
    }

    private void OnUpdateFriendList(object sender, ListChangedEventArgs<FacebookUser> e)
    {
        if (e.Kind != ListChangedEventKind.Edit)
        {
            return;
        }

        // Old rows are cleared before the new ones are built, so repeated edits do not pile up
        // rows.
        this.ResetListItem();

        var friendList = (sender as BindableList<FacebookUser>).AsList();

        this.anyFriendMessage.gameObject.SetActive(friendList.Count == 0);

        // The page count rounds up: 45 friends at 20 per page give 2.25, so 3 pages.
        var totalPage = UnityEngine.Mathf.CeilToInt((float)friendList.Count / (float)this.rowCountPerPage);

        // フレンド人数0の場合
        if (totalPage == 0)
        {
            this.listPageController.Init(1, this.PagingFriendList);
            return;
        }

        // フレンドオブジェクトを生成
        this.CreateGameObjectList(friendList, ListItemPrefab);
        this.listPageController.Init(totalPage, this.PagingFriendList);
        this.PagingFriendList(FirstPageIndex);
        this.scrollView.ResetPosition();
        this.grid.Reposition();
    }


    /// <summary>
    /// Each row is filled at once and hidden, then kept under stockParent and in listItems so that
    /// the paging can place the rows of a page into the grid.
    /// </summary>
    private void CreateGameObjectList(List<FacebookUser> friendList, string listItemPath)
    {
        foreach (var friend in friendList)
        {
            var obj = Unity.LoadPrefab(listItemPath);
            this.SetFacebookRowData(obj, friend, ProfileSceneController.WhereOpenedProfile.FacebookList);
            obj.transform.parent = this.stockParent;
            this.listItems.Add(obj);
        }
    }

    private void PagingFriendList(int pageIndex)
    {
        nowPageIndex = pageIndex;
        this.ReplaceList(this.grid, pageIndex, this.rowCountPerPage);
    }

    private void SetFacebookRowData(GameObject itemObject, FacebookUser friend, ProfileSceneController.WhereOpenedProfile whereOpend)
    {
        var data = itemObject.GetComponent<FacebookListRowView>();
        data.Initialize(friend, whereOpend);

        // Rows start hidden, so a row is seen only when its page is shown.
        itemObject.SetActive(false);
    }
}
