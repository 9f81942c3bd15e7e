/*
 * One selectable stage row in the special-quest stage list, adding cleared-mission stars, a
 * campaign bonus label and the ticket cost to the shared row base. Initialize runs the base setup,
 * stores the stage, ticket item and popup, then fills the view. A row whose stage needs more
 * tickets than the player holds is greyed out with a message, and tapping an enabled row opens the
 * bottom popup for that stage.
 */
using System.Collections.Generic;
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

public class SpecialQuestStageRowView : SpecialQuestStageRowViewBase
{
    private const string PrefabPath = "Default/Prefabs/UI/SpecialQuestMap/SpecialStageRowView";

    [SerializeField]
    private List<GameObject> stars;
    [SerializeField]
    private UILabel bonusRateLabel;
    [SerializeField]
    private GameObject ticketContainer;
    [SerializeField]
    private ItemThumbnailBase ticketIcon;
    [SerializeField]
    private UILabel necessaryTicketCountLabel;
    [SerializeField]
    private ButtonAction stageBtn;

    private SpecialQuestStage stage;

    private QuestStageBottomPopupView bottomPopup;
    private ItemMaster ticketMaster;

    public static SpecialQuestStageRowView Spawn()
    {
        return Unity.LoadPrefab(PrefabPath).GetComponent<SpecialQuestStageRowView>();
    }

    public void Initialize(SpecialQuestStage stage, ItemMaster ticketMaster, int ticketCount, 
                           SpecialCampaignMaster campaign, QuestStageBottomPopupView bottomPopup, float slideDelaySec)
    {
        // Base setup must come first because it hides disableContainer, which
        // DisableTicketNotenough may show again. ticketMaster must also be stored before InitView,
        // since that message reads the ticket's name.
        Initialize(stage, slideDelaySec);
        this.stage = stage;
        this.ticketMaster = ticketMaster;
        this.bottomPopup = bottomPopup;
        InitView(stage, ticketMaster, ticketCount, campaign);
    }

    public void OnTouchup()
    {
        // At the accessory possession limit, the limit popup opens instead of the stage popup.
        if (AccessoryLimitChecker.IsAccessoriesPossessionLimit())
        {
            AccessoryLimitChecker.OpenAccessoriesPossessionLimitPopup(true);
            return;
        }
        bottomPopup.Open(this.stage, this.ticketMaster, stage.master.ticket_use_amount);
    }

    protected override void SwitchGrayoutColor()
    {
        stageBtn.Enabled = false;
    }

    private void InitView(SpecialQuestStage stage, ItemMaster ticketMaster, int ticketCount, SpecialCampaignMaster campaign)
    {
        UpdateCampaignRate(campaign);
        // Each mission status sets one star, so stars must hold at least as many entries as
        // mission_status_list. Stars past that count are left unchanged.
        for (int i = 0; i < stage.mission_status_list.Count; ++i)
        {
            stars[i].SetActive(stage.mission_status_list[i].cleared);
        }
        if (stage.master.ticket_use_amount != 0)
        {
            ticketContainer.SetActive(true);
            ticketIcon.LoadAtlas(ticketMaster.thumbnail);
            ticketIcon.SetSprite(ItemThumbnailController.ThumbnailSpriteName + ticketMaster.id);
            necessaryTicketCountLabel.text = stage.master.ticket_use_amount.ToString();

            // For example, holding 2 tickets for a stage that uses 3 disables the row. A stage
            // with a ticket cost of 0 never reaches this check.
            if (ticketCount < stage.master.ticket_use_amount)
            {
                DisableTicketNotenough();
            }
        }
        else
        {
            ticketContainer.SetActive(false);
        }
    }

    private void UpdateCampaignRate(SpecialCampaignMaster campaign)
    {
        if (campaign == null)
        {
            bonusRateLabel.gameObject.SetActive(false);
            return;
        }

        string label = string.Empty;
        // Campaign types other than coin and exp leave the label text empty but keep the label
        // visible.
        switch (campaign.CampaignType)
        {
            case SpecialCampaignMaster.RateType.Coin:
                label = DictionaryKeys.QuestPrior.GainCoin.Translate(campaign.Rate);
                break;
            case SpecialCampaignMaster.RateType.Exp:
                label = DictionaryKeys.QuestPrior.GainExp.Translate(campaign.Rate);
                break;
        }
        bonusRateLabel.text = label;
    }

    private void DisableTicketNotenough()
    {
        disableContainer.SetActive(true);
        disableMessage.text = DictionaryKeys.QuestPrior.TicketNotEnough.Translate(ticketMaster.Name);
        SwitchGrayoutColor();
    }
}
