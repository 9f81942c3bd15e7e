/*
 * Tracks which stages of one area and difficulty are unlocked and which are cleared. The
 * constructor loads the stage master rows and walks the locking_stage_id chain back from the
 * highest cleared stage to mark cleared stages. It then marks as unlocked every stage locked by
 * one of those cleared stages. Update marks a reported stage as cleared and appends the stages it
 * unlocks. IsAreaCleared checks the stage with the highest id among the stages that are not
 * multiplay-only.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

namespace Jalvezo.Common {

public class QuestStatus
{
    public int AreaId { get; private set; }
    public DifficultyCode Difficulty { get; private set; }
    public List<StageStatusInfo> UnlockedStageStatuses { get; private set; }
    /// <summary>
    /// Id of the stage that counts as clearing the area: the largest stage_id among the stages that
    /// are not multiplay-only.
    /// </summary>
    int areaClearStageId;

    public QuestStatus(PersonQuestAreaDifficulty status) : this(status.area_id, status.difficulty, status.stage_id)
    { }

    public QuestStatus(QuestAreaProgress progress) : this(progress.area_id, progress.difficulty, progress.stage_id)
    { }

    public QuestStatus(int areaId, DifficultyCode difficulty, int maxClearedStageId)
    {
        AreaId = areaId;
        Difficulty = difficulty;
        using (var connection = new QuestStageConstMasterConnection())
        {
            var masters = connection.GetByAreaAndDifficulty(areaId, difficulty);

            List<StageStatusInfo> clearedStageStatuses = CreateCleaeredStageStatuses(masters, maxClearedStageId);
            // Must run after the cleared list is built, because unlocked stages are found through
            // the cleared ids.
            List<StageStatusInfo> unlockedStageStatuses = CreateUnlockedStageStatuses(masters, clearedStageStatuses);

            // The unlocked list already excludes the cleared ids, so the union holds each stage
            // once, sorted by ascending id.
            UnlockedStageStatuses = unlockedStageStatuses
                .Union(clearedStageStatuses)
                .OrderBy(status => status.StageId)
                .ToList();

            // Max throws if every stage of the area is multiplay-only or there are no rows.
            areaClearStageId = masters.Where(m => !m.multiplay_only).Select(m => m.stage_id).Max();
        }
    }

    public bool IsAreaCleared
    {
        get
        {
            return UnlockedStageStatuses.Any(status => status.StageId == areaClearStageId && status.IsCleared);
        }
    }

    public void Update(QuestAreaProgress progress)
    {
        // Progress for a different area or difficulty is ignored.
        if (progress.area_id != AreaId || progress.difficulty != Difficulty) return;

        // If the stage isn't in the list, nothing is marked cleared, but the stages it unlocks are
        // still added below.
        var clearedStageStatus = UnlockedStageStatuses.FirstOrDefault(status => status.StageId == progress.stage_id);
        if (clearedStageStatus != null)
        {
            clearedStageStatus.IsCleared = true;
        }

        using (var connection = new QuestStageConstMasterConnection())
        {
            // Newly unlocked stages are those locked by the progressed stage that aren't already
            // listed. They are appended at the end, so after Update the list is no longer sorted
            // by id.
            var unlockedStageStatuses = connection.GetByAreaAndDifficulty(progress.area_id, progress.difficulty)
                .Where(m => m.locking_stage_id == progress.stage_id)
                .Where(m => !UnlockedStageStatuses.Any(status => status.StageId == m.stage_id))
                .Select(m => new StageStatusInfo(m.stage_id, false));
            UnlockedStageStatuses.AddRange(unlockedStageStatuses);
        }

    }

    /// <summary>
    /// Walks the lock chain backwards. With stages 1 (lock 0), 2 (lock 1) and 3 (lock 2) and
    /// maxClearedStageId 2, the result is [2, 1], all cleared. An id not found in masters, such as
    /// 0, yields an empty list.
    /// </summary>
    List<StageStatusInfo> CreateCleaeredStageStatuses(IEnumerable<QuestStageConstMaster> masters, int maxClearedStageId)
    {
        var stageIds = new List<int>();
        QuestStageConstMaster clearedStage = masters.FirstOrDefault(m => m.stage_id == maxClearedStageId);

        while (clearedStage != null)
        {
            stageIds.Add(clearedStage.stage_id);
            QuestStageConstMaster nextClearedStage = masters.FirstOrDefault(m => m.stage_id == clearedStage.locking_stage_id);
            clearedStage = nextClearedStage;
        }

        return stageIds.Select(id => new StageStatusInfo(id, true)).ToList();
    }

    List<StageStatusInfo> CreateUnlockedStageStatuses(IEnumerable<QuestStageConstMaster> masters, List<StageStatusInfo> clearedStageStatuses)
    {
        // With nothing cleared, only the first stage (locking_stage_id 0) is unlocked. First
        // throws if no such stage exists.
        if (!clearedStageStatuses.Any())
        {
            return new List<StageStatusInfo>() { new StageStatusInfo(masters.First(m => m.locking_stage_id == 0).stage_id, false) };
        }

        var clearedStageIds = clearedStageStatuses.Select(status => status.StageId);
        var relatedStageIds = masters
            .Where(m => clearedStageIds.Any(stageId => stageId == m.locking_stage_id))
            .Select(m => m.stage_id);

        // Continuing the example with cleared [2, 1]: stages locked by 1 or 2 are 2 and 3.
        // Removing the cleared ids leaves 3, uncleared.
        return relatedStageIds.Except(clearedStageIds).Select(id => new StageStatusInfo(id, false)).ToList();
    }

    /// <summary>
    /// IsCleared is settable so Update can flip an existing entry in place.
    /// </summary>
    public class StageStatusInfo
    {
        public int StageId { get; private set; }
        public bool IsCleared { get; set; }

        public StageStatusInfo(int stageId, bool isCleared)
        {
            StageId = stageId;
            IsCleared = isCleared;
        }
    }
}

}
