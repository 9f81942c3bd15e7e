/*
 * Builds the reward list for a bingo card and calls a callback once it is built. Rewards go into
 * two containers: the table gets the complete-reward ribbon and item, then the line-reward ribbon
 * and one row per master line; the grid gets one row per panel, sorted by panel number. Both
 * containers are laid out again and their scroll views reset after all children are added.
 */
using UnityEngine;
using Jalvezo.Utils;
using Peldaria;
using System;
using System.Linq;
using Jalvezo.Common;

public class MissionRewardView : MonoBehaviour
{
    private const string RibbonPrefabPath = "Default/Prefabs/UI/MissionReward/RewardListRibbon";
    private const string RewardCompleteItemPrefabPath = "Default/Prefabs/UI/MissionReward/RewardCompleteItem";
    private const string RewardItemPrefabPath = "Default/Prefabs/UI/MissionReward/RewardListItem";

    [SerializeField] private UIScrollView scrollViewComp;
    [SerializeField] private UIScrollView scrollViewPanel;
    [SerializeField] private UITable table;
    [SerializeField] private UIGrid grid;

    [SerializeField] private UILabel pointLabel;

    public void Initialize(MissionBingoCard card, Action callback)
    {
        // The list is built before the callback is scheduled, so the scene fades in with the rows
        // already present.
        CreateRewardList(card);
        pointLabel.text = User.Instance.PersonInfo.mission_point.ToString();
        TimeManager.Instance.Add(0.1f, callback); // ここの値に意味はないです。コールバックを呼んでくれているだけです
    }

    public void OnClickBack()
    {
        SceneManager.CloseModalScene();
    }

    private void CreateRewardList(MissionBingoCard card)
    {
        var rewardCompleteRibbon = Unity.LoadPrefab(RibbonPrefabPath).GetComponent<MissionRewardRibbonItemView>();
        rewardCompleteRibbon.Initialize(MissionBingoSceneController.RewardType.CompleteReward);
        Unity.AddChild(table.gameObject, rewardCompleteRibbon.gameObject);

        var rewardCompleteView = Unity.LoadPrefab(RewardCompleteItemPrefabPath).GetComponent<RewordListItemController>();
        // Uses the first entry of content_list only, so the incentive needs at least one content.
        rewardCompleteView.Init(card.incentive.content_list[0], false, ItemThumbnailBase.ThumbnailType.Large, card.incentive.description);
        Unity.AddChild(table.gameObject, rewardCompleteView.gameObject);


        var rewardLineRibbon = Unity.LoadPrefab(RibbonPrefabPath).GetComponent<MissionRewardRibbonItemView>();
        rewardLineRibbon.Initialize(MissionBingoSceneController.RewardType.BingoReward);
        Unity.AddChild(table.gameObject, rewardLineRibbon.gameObject);

        // Only the number of opened lines decides the marking: each master line at index i is
        // shown as opened when i is less than that count, so with 2 opened lines rows 0 and 1 are
        // marked.
        int openedLineCount = card.lines.FindAll(l => l.is_opened == true).Count;
        // Loops over the master's lines and indexes card.lines with the same i, so card.lines
        // needs at least as many entries as the master.
        for (int i = 0; i < card.bingo_card_m.lines.Count; i++)
        {
            var rewordItemView = Unity.LoadPrefab(RewardItemPrefabPath).GetComponent<RewordListItemController>();
            MissionBingoLine line = card.lines[i];
            MissionBingoLineMaster master = card.bingo_card_m.lines[i];
            rewordItemView.Init(master.incentive.content_list[0], i < openedLineCount, ItemThumbnailBase.ThumbnailType.Middle, master.incentive.description, line.index);
            Unity.AddChild(table.gameObject, rewordItemView.gameObject);
        }

        // Panels are shown in ascending number order, whatever order card.panels holds them in.
        var panels = card.panels.OrderBy(p => p.number);
        foreach (var panel in panels)
        {
            var rewordItemView = Unity.LoadPrefab(RewardItemPrefabPath).GetComponent<RewordListItemController>();
            rewordItemView.Init(panel.incentive.content_list[0], panel.is_opened, ItemThumbnailBase.ThumbnailType.Middle, panel.incentive.description, panel.number);
            rewordItemView.ShowStarIcon(panel.is_opened);
            Unity.AddChild(grid.gameObject, rewordItemView.gameObject);
        }

        table.Reposition();
        scrollViewComp.ResetPosition();
        grid.Reposition();
        scrollViewPanel.ResetPosition();
    }

    /// <summary>
    /// Loads the accessory or item master by content id, opening and disposing a connection for
    /// each lookup, and builds a thumbnail of the requested size; any type other than accessory is
    /// treated as an item.
    /// </summary>
    private GameObject GetThumbnail(IncentiveContent content, ItemThumbnailBase.ThumbnailType thumbType = ItemThumbnailBase.ThumbnailType.Middle)
    {
        if (content.content_type == ContentType.accessory)
        {
            AccessoryMaster accessory;
            using (var udb = new AccessoryMasterConnection())
            {
                accessory = udb.GetById(content.ContentId);
            }
            return AccessoryThumbnailController.Create(accessory, thumbType, null, 1, true).gameObject;
        }

        ItemMaster item;
        using (var idb = new ItemMasterConnection())
        {
            item = idb.GetById(content.ContentId);
        }
        return ItemThumbnailController.Create(item, thumbType, null, 1, true).gameObject;
    }

    /// <summary>
    /// Produces the content's localized name followed by "× amount"; the master is cast to
    /// AccessoryMaster or ItemMaster according to the content's master type.
    /// </summary>
    private string CreateRewardDetailDescription(IncentiveMaster incentive)
    {
        string name = string.Empty;
        if (incentive.Content.ContentMasterType == IncentiveContent.MasterType.Accessory)
        {
            name = (incentive.Content.Master as AccessoryMaster).Name;
        }
        else
        {
            name = (incentive.Content.Master as ItemMaster).Name;
        }
        return name + "   × " + incentive.Content.ContentAmount;

    }
}
