/*
 * Holds the bindable state of the exchange shop screen: the shop list, the shop that is open, and
 * the owned ticket count shown in the header. ItemCount starts at -1 until a count is set, and the
 * view controller's OnUpdateShopList and OnUpdateItemCount have the handler signatures of ShopList
 * and ItemCount.
 */
using Jackpot;
using Peldaria;

public class ExchangeShopViewModel
{
    public ExchangeShopViewModel()
    {
        ShopList = new BindableList<ExchangeShop>();
        ItemCount = new BindableObject<int>(-1);
        OpenShop = new BindableObject<ExchangeShop>();
    }

    public BindableList<ExchangeShop> ShopList { get; private set; }

    /// <summary>アイテム交換所画面で開いている交換所を特定する</summary>
    public BindableObject<ExchangeShop> OpenShop { get; private set; }

    /// <summary>ヘッダーに表示する所持アイテム数</summary>
    public BindableObject<int> ItemCount { get; private set; }
}
