/*
 * Bottom bar for confirming an accessory sale. It tracks the bound accessory list, totals the sell
 * coins of the selected entries and sends the sell request. Selling anything at or above rarity 3
 * first goes through a confirmation dialog; otherwise the request goes straight out. While the bar
 * is open the sort button is disabled, and it is re-enabled on close.
 */
using UnityEngine;
using System.Collections;
using Jackpot;
using System.Collections.Generic;
using System.Linq;
using Jalvezo.Common;

public class AccessorySaleConfirmBottomView : BaseSaleConfirmBottomView
{
    [SerializeField]
    ButtonAction SortButton;
    /// <summary>
    /// For example, a selected accessory with rarity 3 or 4 opens the dialog, but rarity 2 does
    /// not.
    /// </summary>
    const int ConfirmRarity = 3;
    IList<BaseAccessoryListController.AccessoryDetail> details;

    public void Initialize(AccessoryBoxViewModel boxVM)
    {
        // Every change to the accessory list replaces details with that list and redraws the view
        // through OnChangedSelectedItem.
        boxVM.AccessoryDetails.Bind(OnChangedSelectedItem);
        Initialize();
    }

    public override void OnSaleBtn()
    {
        var isGraterThanConfirmRarity = details
            .Where(detail => detail.IsSelect)
            .Any(detail => detail.Accessory.MasterData.rarity >= ConfirmRarity);
        if (isGraterThanConfirmRarity)
        {
            OpenConfirmPopup();
            return;
        }

        AccessoryBoxSceneController.Instance.Command.RequestSell(closeCallback =>
        {
            // The added handler resets popupper's events to null after the close callback runs.
            closeCallback += () =>
            {
                popupper.SetEvent(null, null);
            };
            popupper.SetEvent(null, closeCallback);
            popupper.Close();
        });
    }

    void OnChangedSelectedItem(object sender, ListChangedEventArgs<BaseAccessoryListController.AccessoryDetail> e)
    {
        var value = sender as BindableList<BaseAccessoryListController.AccessoryDetail>;
        details = value;
        UpdateView();
    }

    void OpenConfirmPopup()
    {
        CustomPopup.Open("Default/Prefabs/UI/AccessoryBox/AccessoryBoxConfirmDialogView", go =>
        {
            go.GetComponent<SaleConfirmDialogView>().Intialize(() =>
            {
                AccessoryBoxSceneController.Instance.Command.RequestSell(closeCallback =>
                {
                    closeCallback += () =>
                    {
                        popupper.SetEvent(null, null);
                    };
                    // The confirmation dialog is closed before the bottom bar, so both popups go
                    // away after a confirmed sale.
                    CustomPopup.Close();
                    popupper.SetEvent(null, closeCallback);
                    popupper.Close();
                });
            }, () =>
            {
                // Cancelling closes only the dialog, leaving the bar open with its selection
                // unchanged.
                CustomPopup.Close();
            });
        }, null, null);
    }

    protected override int SumPrice()
    {
        // For example, selected entries worth 100 and 250 give 350, and unselected entries are
        // ignored.
        return details.Where(detail => detail.IsSelect).Select(detail => detail.Accessory.SellCoin).Sum();
    }

    protected override void UnselectContents()
    {
        AccessoryBoxSceneController.Instance.Command.UnselectSellingAccessory();
    }

    protected override void OnOpen()
    {
        SortButton.Enabled = false;
    }

    protected override void OnClose()
    {
        SortButton.Enabled = true;
    }
}
