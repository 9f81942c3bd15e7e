/*
 * Fills a ranking popup from a world ranking response. One row prefab per entry goes into the top
 * grid, and another set of rows goes into the near-self grid; each grid is then repositioned.
 * Initialize hides the not-yet-cleared label first, so it appears only when the near-self list is
 * empty, in which case that grid gets no rows. Closing goes through the shared popup stack.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class QuestWorldRankingPopupView : MonoBehaviour {
    [SerializeField] private UIGrid topRankingContainerGrid;
    [SerializeField] private UIGrid nearRankingContainerGrid;
    [SerializeField] private GameObject notYetClearLabel;


    public static readonly string PrefabPath = "Default/Prefabs/UI/QuestMap/Ranking/QuestWorldRankingPopup";

    public void Initialize(QuestStageWorldRankingResponse rankingData) {
        // Hidden by default; CreateNearSelfRanking turns it back on only for an empty list.
        notYetClearLabel.SetActive(false);

        CreateTopRanking(rankingData.top_result);
        CreateNearSelfRanking(rankingData.nearly_result);
    }

    public void OnClickClose()
    {
        CustomStackPopupManager.Instance.Close();
    }
    private void CreateTopRanking(List<RankingPerson> rankingData) {
        foreach (var ranking in rankingData) {
            GameObject obj = Unity.LoadPrefab(QuestWorldRankingRowView.PrefabPath);

            obj.GetComponent<QuestWorldRankingRowView>().Initialize(ranking);

            this.topRankingContainerGrid.AddChild(obj.transform);
            // After AddChild the world position is zeroed and the scale set to one; Reposition
            // below then lays the rows out in the grid.
            obj.transform.position = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        };

        this.topRankingContainerGrid.Reposition();
    }

    private void CreateNearSelfRanking(List<RankingPerson> rankingData) {
        if (rankingData.Count == 0) {
            this.notYetClearLabel.SetActive(true);
            return;
        }

        foreach (var ranking in rankingData) {
            GameObject obj = Unity.LoadPrefab(QuestWorldRankingRowView.PrefabPath);

            obj.GetComponent<QuestWorldRankingRowView>().Initialize(ranking);

            this.nearRankingContainerGrid.AddChild(obj.transform);
            obj.transform.position = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        };

        this.nearRankingContainerGrid.Reposition();
    }
}
