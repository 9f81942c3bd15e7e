/*
 * Purchase popup for one exchange entry. The player picks an amount with a slider and plus/minus
 * buttons, sees the total ticket price, and confirms. Initialize stores the entry, reads the
 * ticket count from the view model and computes exchangeLimit, the largest amount that can be
 * bought now, from tickets held and remaining stock; OnOpenPopup then shows the count and sets the
 * slider. Slider changes go through UpdateCurrentAmount, which converts the slider value into
 * CurrentAmount and refreshes the amount and price labels. OK opens a confirmation popup that
 * sends either a character request or an item request with the chosen amount.
 */
using System;
using Daughters;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using Utils = Jalvezo.Utils;
using UnityEngine;

public class ExchangeShopPurchasePopupView : MonoBehaviour
{
    [SerializeField]
    private GameObject personItemCountContainer;
	[SerializeField]
	private UILabel personItemCount;
	[SerializeField]
	private RarityViewController rarityView;
	[SerializeField]
	private UIWidget thumbContainer;
	[SerializeField]
	private UILabel contentName;
	[SerializeField]
	private UILabel description;
	[SerializeField]
	private UILabel currentAmountLabel;
	[SerializeField]
	private UILabel price;
	[SerializeField]
	private UISlider slider;
	[SerializeField]
	private UISprite sliderIcon;
	[SerializeField]
	private ItemThumbnailBase priceItemIcon;
	[SerializeField]
	private ItemThumbnailBase personItemIcon;
    [SerializeField]
    private ButtonAction positiveBtn;

    private readonly static string ExchangeConfirmKey = DictionaryKeys.ExchangeShop.ExchangeConfirm;

    private ExchangeShopCommand command;
    private ExchangeShopViewModel viewModel;

    private ItemExchangeShopMaster shop;
    private ExchangeContent content;
    private Action callback;

    private int needCount;
    private int exchangeLimit;
    private int haveCount;
    private int currentAmount;

    /// <summary>
    /// One slider step per purchasable unit; for example, an exchangeLimit of 4 gives a step of
    /// 0.25. The step is 0 when nothing can be bought.
    /// </summary>
    private float UnitOnSlider
    {
        get
        {
            if(exchangeLimit == 0) return 0;
            return 1f / exchangeLimit;
        }
    }

    private int CurrentAmount
    {
        get{
            return currentAmount;
        }
        // The amount label shows units received, which is amount times ContentAmount. For a
        // limited entry it adds remaining stock times ContentAmount; for example, amount 2 with 5
        // left and 10 per unit shows 20/50. The price shows the single cost at amount 0, otherwise
        // needCount times amount.
        set{
            currentAmount = value;
            var rectoryVal = content.master.content.ContentAmount;
            if (content != null && content.master.count_limit != 0)
            {
                currentAmountLabel.text = currentAmount * rectoryVal + "/" + GetUpperLimit() * rectoryVal;

            }
            else
            {
                currentAmountLabel.text = (currentAmount * rectoryVal).ToString();
            }

            price.text = currentAmount == 0 ? needCount.ToString() : (needCount * currentAmount).ToString();
        }
    }

	public void Initialize(ExchangeShopViewModel viewModel, ExchangeShopCommand command, ItemExchangeShopMaster shop, ExchangeContent content, Action callback)
    {
        this.viewModel = viewModel;
        this.command = command;
        this.content = content;
        this.callback = callback;
        // The ticket count is read once here; it is not bound while the popup is open.
        this.haveCount = this.viewModel.ItemCount.Value;
        this.needCount = content.master.require_count;
        this.shop = shop;
        // Computed last because it reads haveCount, needCount and content, which are set above.
        this.exchangeLimit = GetExchangeLimit();

        // Both stay hidden until OnOpenPopup.
        personItemCountContainer.SetActive(false);
        sliderIcon.gameObject.SetActive(false);

		SetViewInfo();
    }

    public void OnClickOk()
    {
        CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
            Localizer.Translate(ExchangeConfirmKey, needCount * currentAmount, content.master.content.Title, currentAmount * content.master.content.ContentAmount),
            new PopupButton(
                Localizer.Translate(DictionaryKeys.Common.Cancel),
                () => {
                    CustomStackPopupManager.Instance.Close();
                }),
            new PopupButton(
                Localizer.Translate(DictionaryKeys.Common.Ok),
                () => {
                        // external_job_tree content goes through the character request, which
                        // sends no amount. Any other content sends currentAmount and gets
                        // OnSuccessExchange to close this popup afterward.
                        if(content.master.content.content_type == ContentType.external_job_tree)
                        {
                            command.RequestGetNewCharacter(shop, content);
                        }
                        else
                        {
                            command.RequestExchangeItem(shop, content, currentAmount, OnSuccessExchange);
                        }
                    
                }));
    }

    public void OnClickCancel()
    {
        OnClosePopup();
    }

    public void OnOpenPopup()
    {
        personItemCountContainer.SetActive(true);
        sliderIcon.gameObject.SetActive(true);

        // With nothing purchasable, the slider is set to 0.001 instead of 0. UpdateCurrentAmount
        // still clamps that value to 0, so the amount stays 0.
        if (exchangeLimit == 0)
        {
            slider.value = 0.001f;
        }
        else
        {
            slider.value = 0f;
        }
    }

    public void OnClosePopup()
    {
        personItemCountContainer.SetActive(false);
        CustomStackPopupManager.Instance.Close();
    }

	public void OnSuccessExchange()
	{
        if (callback != null) callback();
        OnClosePopup();
	}

    public void UpdateCurrentAmount()
    {
        // Holds the slider at least one step, so while anything can be bought the amount is never
        // below 1. For example, with a limit of 4, a value of 0 becomes 0.25 and the amount
        // becomes round(0.25×4)=1; a value of 0.6 gives round(2.4)=2.
        slider.value = Mathf.Min(Mathf.Max(slider.value, UnitOnSlider), (float)exchangeLimit);
        CurrentAmount = Mathf.RoundToInt(slider.value * exchangeLimit);
    }

	public void OnIncreaseBtn()
	{
        slider.value += UnitOnSlider;
	}

	public void OnDecreaseBtn()
	{
        slider.value -= UnitOnSlider;
	}

    private void SetViewInfo()
    {
        Utils.Unity.LoadThumbnail(content.master.content, ItemThumbnailBase.ThumbnailType.Large, thumbContainer.gameObject, 1, true).GetComponent<ButtonAction>().Enabled = false;

        if(content.master.content.ContentMasterType == IncentiveContent.MasterType.Item)
        {
            var masterData = content.master.content.Master as ItemMaster;
            contentName.text = masterData.Title;
            description.text = masterData.ThumbDescription;
        }
        else if(content.master.content.ContentMasterType == IncentiveContent.MasterType.Accessory)
        {
            var masterData = content.master.content.Master as AccessoryMaster;
            contentName.text = masterData.Title;
            description.text = masterData.EffectDescription;
        }
        else if(content.master.content.ContentMasterType == IncentiveContent.MasterType.Character)
        {
            var masterData = content.master.content.Master as CharacterMaster;
            JobModelMaster job;
            using (var jobModelConnection = new JobModelMasterConnection())
            {
                job = jobModelConnection.GetById(content.master.content.ExtraParameter);
            }
            contentName.text = Localizer.Translate(content.master.title, job.Name, masterData.Name);
            description.text = Localizer.Translate(content.master.Description);
        }

        // OK is enabled only when the player holds enough tickets for at least one exchange.
        positiveBtn.Enabled = haveCount >= content.master.require_count;
        personItemCount.text = viewModel.ItemCount.Value.ToString();
        SetRarityStar();
        SetExchangeItemSprite();
    }

    private int GetExchangeLimit()
    {
        // No tickets gives a limit of 0 without doing the division.
        if (haveCount == 0) return 0;

        // Counts the whole exchanges the player can afford, capped by GetUpperLimit. For example,
        // 25 tickets at 10 each gives 2, which is cut to 1 if only one is left in stock.
        var tempVal = haveCount / needCount;
        if( tempVal > GetUpperLimit())
        {
            tempVal = GetUpperLimit();
        }
        
        return tempVal;
    }

    private int GetUpperLimit()
    {
        // For unlimited entries (count_limit 0) this returns the affordable count; for limited
        // ones it returns the remaining stock, or 0 when the stock is used up.
        var tempVal = haveCount / needCount;
        if (content.master.count_limit == 0)
        {
            return tempVal;
        }

        if (content.master.count_limit - content.exchange_count > 0)
        {
            return content.master.count_limit - content.exchange_count;
        }

        return 0;
    }

	private void SetRarityStar()
	{
		rarityView.SetRarity(content.master.content.Master.Rarity);
	}

    private void SetExchangeItemSprite()
    {
		// The price icon and the owned-count icon both show the shop's ticket item.
		priceItemIcon.LoadAtlas(shop.TicketItemMaster.thumbnail);
		priceItemIcon.SetSprite(ExchangeShopViewController.ThumbnailSpriteName + shop.TicketItemMaster.id);
		personItemIcon.LoadAtlas(shop.TicketItemMaster.thumbnail);
		personItemIcon.SetSprite(ExchangeShopViewController.ThumbnailSpriteName + shop.TicketItemMaster.id);
    }
}
