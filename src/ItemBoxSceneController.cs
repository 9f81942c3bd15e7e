/*
 * Sets up the item box scene. The static Instance lets cells and the sort dialog reach Command.
 * OnStart creates one view model, binds the grid, header and confirm views to it, and only then
 * loads the user's items, so their first list events reach those views.
 */
using UnityEngine;
using Peldaria;
using Jackpot;
using Jalvezo.Common;

public class ItemBoxSceneController : BaseSceneController
{
    public static ItemBoxSceneController Instance { get; private set; }

    [SerializeField]
    private ItemBoxGridView gridView;

    [SerializeField]
    private ItemBoxHeaderView headerView;

    [SerializeField]
    private ItemBoxFooterView footerView;

    [SerializeField]
    private ItemSaleConfirmBottomView confirmView;

    public ItemBoxCommand Command { get; private set; }

    protected override void OnAwake()
    {
        SceneManager.IsReadyFadeIn = true;
        this.IsShowHeader = false;

        Instance = this;
    }



    #region life_cycle
    protected override void OnStart()
    {
        var boxVM = new ItemBoxViewModel();

        this.gridView.Initialize(boxVM);
        this.headerView.Initialize(boxVM);
        this.confirmView.Initialize(boxVM);
        this.Command = new ItemBoxCommand(boxVM);

        Command.InitItems(User.Instance.Items);
    }
    #endregion life_cycle

    #region api
    public void OpenConfrimView()
    {
        this.confirmView.Open();
    }
    #endregion api

    protected override void OnEscape()
    {
        // Back first closes an open sale confirmation; only when none is open does it leave for
        // the shop.
        if (this.confirmView.IsOpen)
        {
            this.confirmView.OnCancelBtn();
        }
        else
        {
            this.footerView.OnBackBtn();
        }
    }
}
