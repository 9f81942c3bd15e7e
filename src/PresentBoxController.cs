/*
 * Draws the present box list. Once, at Init, it builds a fixed pool of MaxListCount list-item
 * prefabs under the grid. After that it reacts to view-model bindings. Count changes update the
 * label, the page count, the empty message and the get-all button. Drawn-list changes fill the
 * pool slots in order and hide the unused ones. Item clicks reach the command through the view
 * passed to Init.
 */
using System;
using System.Linq;
using Jackpot;
using Jalvezo.Utils;
using UnityEngine;
using Jalvezo.Common;

public class PresentBoxController : MonoBehaviour
{
    private static readonly string PresentItemPrefub = "Default/Prefabs/UI/PresentBox/PresentListItem";

    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private UILabel presentCountLabel;

    [SerializeField]
    private GameObject presentNothingMessage;

    [SerializeField]
    private ListPageController listPageController;

    [SerializeField]
    private ButtonAction getAllButton;

    /// <summary>
    /// Page size, shared with the command's paging math.
    /// </summary>
    public static readonly int MaxListCount = 20;

    private PresentItemController[] drawnItemControllerArray;
    private int maxPage = 1;

    public void Init(PresentBoxView view, PresentBoxViewModel viewModel)
    {
        viewModel.PresentCount.Bind(this.UpdatePresentCount);
        viewModel.DrawnItemInfoList.Bind(this.UpdatePresentList);
        // Shown until the first count arrives.
        presentNothingMessage.SetActive(true);

        CreatePresentItemList(view);
    }

    private void CreatePresentItemList(PresentBoxView view)
    {
        var controllerArray = new PresentItemController[MaxListCount];
        for (int i = 0; i < controllerArray.Length; i++)
        {
            var obj = Unity.LoadPrefab(PresentItemPrefub);
            Unity.AddChild(grid.gameObject, obj);
            controllerArray[i] = obj.GetComponent<PresentItemController>();
            controllerArray[i].Init(view);
        }

        this.drawnItemControllerArray = controllerArray;
    }

    private void UpdatePresentCount(object sender, PropertyChangedEventArgs<int> args)
    {
        presentCountLabel.text = args.NewValue.ToString();
        // 最低ページ数
        int maxPage = args.NewValue / MaxListCount;
        if (args.NewValue % MaxListCount > 0)
        {
            maxPage++;
        }

        maxPage = Mathf.Max(maxPage, 1);

        if (maxPage != this.maxPage)
        {
            this.maxPage = maxPage;
            listPageController.Init(this.maxPage);
        }

        presentNothingMessage.SetActive(args.NewValue == 0);
        getAllButton.Enabled = !(args.NewValue == 0);
    }

    private void UpdatePresentList(object sender, ListChangedEventArgs<PresentItemInfo> args)
    {
        var infoList = sender as BindableList<PresentItemInfo>;
        // A list longer than the pool is logged, and the slots are left unchanged.
        if (infoList.Count > MaxListCount)
        {
            Debug.LogError("infoList.Count over " + MaxListCount);
            return;
        }

        for (int i = 0; i < drawnItemControllerArray.Length; i++)
        {
            // Slots past the end of the list get null, which hides them.
            var info = (i < infoList.Count) ? infoList[i] : null;
            drawnItemControllerArray[i].Setup(info);
        }
    }

    private void ResetScrollViewPosition()
    {
        scrollView.ResetPosition();
    }

    private void Awake()
    {
        // Disabled on Awake; it works only through Init and the bound callbacks.
        this.enabled = false;
    }
}
