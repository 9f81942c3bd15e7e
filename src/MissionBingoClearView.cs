/*
 * Fills the bingo clear popup with one row per cleared mission, up to a configured limit, and adds
 * a summary row for the rest. It then lays out the grid and plays the clear effect. All rows come
 * from one prefab and are set up through ClearChallengeListItemView's two Initialize overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

public class MissionBingoClearView : MonoBehaviour
{
    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private GameObject effectContainer;

    private int displayLimit;

    private static readonly string listItemPrefabPath = "Default/Prefabs/UI/MissionBingo/ClearChallengeListItem";
    private static readonly string ClearLetterEffectPath = "Default/Effects/Prefabs/Home/Bingo/2070101050/2070101050";

    public void Initialize(List<MissionProgress> clearedMissions)
    {
        // The limit is read from the constant master each time the popup is initialized.
        displayLimit = ConstantManager.GetValue(ConstantMasterKeys.BingoCleardMissionDisplayLimit);

        // The loop stops at the limit or at the end of the list, whichever comes first; with limit
        // 5 and 3 missions it adds 3 rows.
        for (int i = 0; i < displayLimit; i++)
        {
            if (i == clearedMissions.Count)
            {
                break;
            }

            var item = Unity.LoadPrefab(listItemPrefabPath);
            item.GetComponent<ClearChallengeListItemView>().Initialize(clearedMissions[i].MissionMaster);
            grid.AddChild(item.transform);
            // Scale and position are set after parenting, so each row starts at unit size at the
            // grid origin until Reposition lays it out.
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
        }

        //表示数制限以上にクリアしたミッションがある場合はその他ポイントを生成
        if (clearedMissions.Count > displayLimit)
        {
            CreateOtherPointItem(clearedMissions);
        }

        // Reposition runs once, after every row including the summary row has been added.
        grid.repositionNow = true;
        grid.Reposition();

        //エフェクト再生
        EffectManager.Instance.Play(ClearLetterEffectPath, effectContainer);
    }

    /// <summary>
    /// 表示制限以上のミッションがあった場合にその他ポイントを生成
    /// </summary>
    private void CreateOtherPointItem(List<MissionProgress> clearedMissions)
    {
        var title = DictionaryKeys.Bingo.OtherTotal;
        // Only the missions past the limit are summed. With limit 5 and 8 missions worth 10 points
        // each, missions 6 to 8 give 30 points, and over is 3.
        var point = clearedMissions.Skip(displayLimit).Select(mission => mission.MissionMaster.mission_point).Sum();
        var over  = clearedMissions.Count - displayLimit;

        var item = Unity.LoadPrefab(listItemPrefabPath);
        item.GetComponent<ClearChallengeListItemView>().Initialize(title, point, over);
        grid.AddChild(item.transform);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;

    }

    public void OnClickClose()
    {
        // Closes the topmost stacked popup.
        CustomStackPopupManager.Instance.Close();
    }

}
