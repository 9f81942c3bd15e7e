using System;
using System.Collections.Generic;
using Jackpot.Billing;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// The stone shop popup: the store's stone products, one row each (name and price); a tap on a row
/// asks the player's age once (the manager's confirm) and then buys the product through the store.
/// </summary>
public class StoneShopPopupView : MonoBehaviour
{
    private static readonly string RowPrefabPath = "Default/Prefabs/UI/StoneShop/StoneShopItem";

    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private UILabel haveStoneLabel;

    private Action<Action, Action> openConfirmAge;

    private readonly List<Jackpot.Billing.Product> products = new List<Jackpot.Billing.Product>();

    public void Initialize(Action<Action, Action> openConfirmAge)
    {
        this.openConfirmAge = openConfirmAge;
        this.haveStoneLabel.text = User.Instance.PersonInfo.stone.ToString();
        BillingManager.Instance.LoadProducts(this.OnLoadProducts);
    }

    /// <summary>Buys the index-th product, after the age confirm if it was never answered.</summary>
    public void OnClickProduct(int index)
    {
        var product = this.products[index];
        if (StoneShopPopupManager.Instance.HasConfirmAge)
        {
            this.Purchase(product);
            return;
        }
        this.openConfirmAge(() => this.Purchase(product), () => { });
    }

    private void OnLoadProducts(BillingResult result)
    {
        this.products.Clear();
        if (result.Error != BillingErrorType.None || result.Products == null)
        {
            return;
        }
        this.products.AddRange(result.Products);
        for (int i = 0; i < this.products.Count; i++)
        {
            var product = this.products[i];
            var row = Jalvezo.Utils.Unity.LoadPrefab(RowPrefabPath);
            Jalvezo.Utils.Unity.AddChild(this.grid.gameObject, row);
            row.GetComponentInChildren<UILabel>().text = product.Title + " " + product.Price;
            var index = i;
            var button = row.GetComponent<ButtonAction>();
            if (button != null)
            {
                button.AddDelegate(ButtonAction.Events.OnClick_Tap, () => this.OnClickProduct(index));
            }
        }
        this.grid.Reposition();
    }

    private void Purchase(Jackpot.Billing.Product product)
    {
        BillingManager.Instance.Purchase(product, result =>
        {
            this.haveStoneLabel.text = User.Instance.PersonInfo.stone.ToString();
        });
    }
}
