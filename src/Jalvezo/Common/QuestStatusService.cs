/*
 * Keeps one QuestStatus per area and difficulty pair and answers unlock and clear queries over
 * them. The constructor builds the list from per-person records. UpdateQuestStatus applies each
 * progress to its matching status, or adds a new status for a pair not seen before. The query
 * methods return deferred LINQ sequences over the live list, so they reflect later updates when
 * enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

namespace Jalvezo.Common
{

public class QuestStatusService
{
    public List<QuestStatus> QuestStatuses { get; private set; }

    public QuestStatusService(List<PersonQuestAreaDifficulty> areaDifficulties)
    {
        QuestStatuses = new List<QuestStatus>();

        foreach (var difficulty in areaDifficulties)
        {
            QuestStatuses.Add(new QuestStatus(difficulty));
        }
    }


    public void UpdateQuestStatus(List<QuestAreaProgress> progresses)
    {
        foreach (var progress in progresses)
        {
            // A new pair is built from the progress, with its stage_id treated as the highest
            // cleared stage.
            var status = QuestStatuses.FirstOrDefault(s => s.AreaId == progress.area_id && s.Difficulty == progress.difficulty);
            if (status != null)
            {
                status.Update(progress);
            }
            else
            {
                QuestStatuses.Add(new QuestStatus(progress));
            }
        }
        // Runs once per batch, even when the progress list is empty.
        NewbieAssistManager.Instance.Update();
    }

    /// <summary>
    /// Returns the unlocked difficulties of the given area.
    /// </summary>
    public IEnumerable<DifficultyCode> GetUnlockedDifficulties(int areaId)
    {
        return QuestStatuses.Where(status => status.AreaId == areaId).Select(status => status.Difficulty);
    }

    public IEnumerable<int> GetUnlockQuestStages(int areaId, DifficultyCode difficulty)
    {
        var status = QuestStatuses.FirstOrDefault(s => s.AreaId == areaId && s.Difficulty == difficulty);
        if (status != null)
        {
            // Ids come in list order: ascending after construction, then with any stages from
            // Update appended.
            return status.UnlockedStageStatuses.Select(stageStatus => stageStatus.StageId);
        }
        return Enumerable.Empty<int>();
    }

    public IEnumerable<int> GetClearedQuestStageIds(int areaId, DifficultyCode difficulty)
    {
        var status = QuestStatuses.FirstOrDefault(s => s.AreaId == areaId && s.Difficulty == difficulty);
        if (status != null)
        {
            // Only the stages whose IsCleared flag is set, out of the unlocked ones.
            return status.UnlockedStageStatuses.Where(stageStatus => stageStatus.IsCleared).Select(stageStatus => stageStatus.StageId);
        }
        return Enumerable.Empty<int>();
    }

    public IEnumerable<int> GetUnlockAreas(DifficultyCode difficulty)
    {
        return QuestStatuses.Where(status => status.Difficulty == difficulty).Select(status => status.AreaId);
    }

    public IEnumerable<int> GetClearedAreas(DifficultyCode difficulty)
    {
        // An area counts only if its status exists for this difficulty and its area-clearing stage
        // is cleared.
        return QuestStatuses.Where(status => status.Difficulty == difficulty && status.IsAreaCleared).Select(status => status.AreaId);
    }
}

}
