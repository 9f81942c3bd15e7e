/*
 * Fills the ticket list popup with one row per ticket gacha for which the user holds a matching
 * ticket item, and shows the no-ticket label when there is none. CreatePersonTicketDict pairs each
 * ticket_character gacha id with an owned item whose effect type is gacha_ticket and whose effect
 * value equals that id. CreateTicketRows then creates a row per pair and gives each row a
 * close-all callback.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class GachaTicketListPopupView : MonoBehaviour
{
    public static readonly string PrefabPath = "Default/Prefabs/UI/Gacha/GachaTicketListPopup";

    [SerializeField] private UIGrid grid;
    [SerializeField] private UIScrollView scroller;
    [SerializeField] private GameObject noTicketLabel;

    public void Initialize(List<GachaTopInfo> gachaInfoList)
    {
        if (gachaInfoList.Count > 0)
        {
            var ticketDict = CreatePersonTicketDict(gachaInfoList);
            // Gachas exist but none has a ticket among the user's items; e.g. ticket gachas 3 and
            // 4 with no item of effect value 3 or 4.
            if (ticketDict.Count  == 0)
            {
                noTicketLabel.SetActive(true);
                Debug.Log("** ExistGacha but No Ticket");
                return;
            }

            noTicketLabel.SetActive(false);
            CreateTicketRows(ticketDict);
        }
        else
        {
            noTicketLabel.SetActive(true);
        }
    }

    public void OnClickClose()
    {
        CustomStackPopupManager.Instance.Close();
    }

    private void CreateTicketRows(Dictionary<int, PersonItem> ticketDict)
    {
        foreach (var p in ticketDict)
        {
            var obj = Unity.LoadPrefab(GachaTicketListItemView.PrefabPath);
            obj.GetComponent<GachaTicketListItemView>().Initialize(p.Value, p.Key, ClosePopup);
            grid.AddChild(obj.transform);
            // Scale and position are reset after parenting, and Reposition after the loop lays out
            // all rows in one pass.
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
        }

        grid.Reposition();
    }

    private Dictionary<int, PersonItem> CreatePersonTicketDict(List<GachaTopInfo> gachaInfoList)
    {
        var gachaTopInfoDict = new Dictionary<int, PersonItem>();
        var ticketGachaIdList = gachaInfoList
            .Where(i => i.master.gacha_type == GachaType.ticket_character)
            .Select(g => g.master.id).ToArray();

        if (ticketGachaIdList.Length == 0)
        {
            return gachaTopInfoDict;
        }

        foreach (var gachaId in ticketGachaIdList)
        {
            // List.Find returns the first matching item or null, so at most one item is kept per
            // gacha id.
            var ticket = User.Instance.Items.Find(p =>
                                                   p.MasterData.effect_value == gachaId &&
                                                   p.MasterData.effect_type == ItemEffectType.gacha_ticket);
            if (ticket != null)
            {
                // Dictionary.Add throws on a duplicate key, so each ticket gacha id must appear
                // once in the gacha list.
                gachaTopInfoDict.Add(gachaId, ticket);
            }
        }

        return gachaTopInfoDict;
    }

    private void ClosePopup()
    {
        CustomStackPopupManager.Instance.CloseAll();
    }
}
