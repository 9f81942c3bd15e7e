/*
 * Shows one exchange entry in the list: its thumbnail, name, ticket cost and remaining stock, plus
 * a mask over the row when a limited entry has no stock left. The list popup reuses each row
 * across pages and calls Initialize with the entry for that slot. The thumbnail and name are
 * rebuilt only when the entry's master id changes, while the stock text, mask and ticket icon are
 * refreshed on every call. Tapping the row opens the purchase popup and hands it the same view
 * model, command, shop and completion callback.
 */
using System;
using Daughters;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using Utils = Jalvezo.Utils;
using UnityEngine;

public class ExchangeContentRowView : MonoBehaviour
{
    [SerializeField]
    private UISprite itemSprite;
    [SerializeField]
    private UILabel needItemCount;
    [SerializeField]
    private UILabel exchangeLimitCount;
    [SerializeField]
    private UILabel contentName;

    [SerializeField]
    private GameObject thumbnailContainer;
    [SerializeField]
    private ItemThumbnailBase exchangeItemthumbnail;

    [SerializeField]
    private GameObject mask;

    private readonly static string ExchangeConfirmPrefabPath = "Default/Prefabs/UI/ExchangeShop/ExchangeConfirmPopup";
    private readonly static string ExchangeLimitTextKey = DictionaryKeys.ExchangeShop.ExchangeItemStock;

    private ExchangeShopCommand command;
    private ExchangeShopViewModel viewModel;

    private ItemExchangeShopMaster shop;
    private ExchangeContent content;

    private Action callback;

    public void Initialize(ExchangeShopViewModel viewModel, ExchangeShopCommand command, ExchangeContent content, ItemExchangeShopMaster shop, Action callback = null)
    {
        // Checked before the fields are overwritten. On first use content is null, so the
        // thumbnail is built; a reused row that keeps the same master id skips the reload.
        bool needCreateThumbnail = this.content == null || this.content.master.id != content.master.id;

        this.viewModel = viewModel;
        this.command = command;
        this.content = content;
        this.shop = shop;
        this.callback = callback;

        mask.SetActive(false);
        if (needCreateThumbnail)
        {
            SetItemThumbnail();
        }
        SetViewInfo();
        SetExchangeItemSprite();
    }

    public void OnClickExchange()
    {
        // The popup is initialized through the object Open returns. The row's callback is passed
        // on, so the list can redraw after a successful exchange.
        var go = CustomStackPopupManager.Instance.Open(ExchangeConfirmPrefabPath,
                                                       (pop) => pop.GetComponent<ExchangeShopPurchasePopupView>().OnOpenPopup(),
                                                       (pop) => { },
                                                       null);

        go.GetComponent<ExchangeShopPurchasePopupView>().Initialize(viewModel, command, shop, content, callback);
    }

    private void SetExchangeItemSprite()
    {
        exchangeItemthumbnail.LoadAtlas(shop.TicketItemMaster.thumbnail);
        exchangeItemthumbnail.SetSprite(ExchangeShopViewController.ThumbnailSpriteName + shop.TicketItemMaster.id);
    }

    private void SetViewInfo()
    {
        // Unlimited entries show no stock text and are not masked. For limited entries, a
        // remaining count of 0 blanks the label and masks the row; any other count is passed to
        // the localized stock text.
        if (!content.master.IsUnlimited)
        {
            if (ExchangeLimit() == 0)
            {
                exchangeLimitCount.text = string.Empty;
                mask.SetActive(true);
            }
            else
            {
                exchangeLimitCount.text = Localizer.Translate(ExchangeLimitTextKey, ExchangeLimit());
                mask.SetActive(false);
            }
        }
        else
        {
            exchangeLimitCount.text = string.Empty;
            mask.SetActive(false);
        }
    }

    private int ExchangeLimit()
    {
        // Remaining stock is count_limit minus exchange_count, floored at 0. For example, a limit
        // of 3 with 5 already exchanged gives -2, which is returned as 0.
        var rest = content.master.count_limit - content.exchange_count;
        return rest <= 0 ? 0 : rest;
    }

    private void SetItemThumbnail()
    {
        // Existing children of the container are destroyed first, so changing the content does not
        // stack one thumbnail on another.
        ClearThumbnail();
        // The thumbnail's own ButtonAction is disabled so the thumbnail does not act as a separate
        // button inside the row.
        Utils.Unity.LoadThumbnail(content.master.content, ItemThumbnailBase.ThumbnailType.Middle, thumbnailContainer, 1, true).GetComponent<ButtonAction>().Enabled = false;

        // For character entries, title is used as a localization key filled with the job name
        // (looked up by ExtraParameter) and the character name. Every other type shows Title
        // directly.
        if(content.master.content.ContentMasterType == IncentiveContent.MasterType.Character)
        {
            var charaMaster = content.master.content.Master as CharacterMaster;

            JobModelMaster job;
            using (var jobModelConnection = new JobModelMasterConnection())
            {
                job = jobModelConnection.GetById(content.master.content.ExtraParameter);
            }

            contentName.text = Localizer.Translate(content.master.title, job.Name, charaMaster.Name);
        }
        else
        {
            contentName.text = content.master.Title;
        }
        
        // Tickets needed for a single exchange, not for the whole stock.
        needItemCount.text = content.master.require_count.ToString();
    }

    private void ClearThumbnail()
    {
        foreach (Transform tr in thumbnailContainer.transform)
        {
            GameObject.Destroy(tr.gameObject);
        }
    }
}
