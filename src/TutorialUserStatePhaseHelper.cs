/*
 * Works out how far the current user has got through the tutorial by reading the shared
 * User.Instance state. TutorialCharacter is the owned character whose master id matches the
 * profile's tutorial character id. Each rarity check first calls HasTutorialCharacter and then
 * looks for one job, by the job master id that TutorialBorderIncentiveMaster gives for that
 * rarity. A mastery check needs that job at max level. An evolution check passes as soon as the
 * next rarity's job exists.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;

public static class TutorialUserStatePhaseHelper
{
    public static PersonCharacter TutorialCharacter
    {
        get
        {
            // List.Find returns null when no owned character matches, so callers need a null
            // check.
            return User.Instance.Characters.Find(c => c.character_m_id == User.Instance.PersonInfo.tutorial_character_m_id);
        }
    }

    public static TutorialCharacterMaster TutorialCharaMaster
    {
        get
        {
            return User.Instance.PersonInfo.TutorialBorderIncentiveMaster;
        }
    }

    /// <summary>
    /// チュートリアル開始から終わりまでのフェーズのリストを取得
    /// </summary>
    public static List<TutorialScreenPhase> GetTutorialPhaseList()
    {
        // A new list is built on every call, so a caller can change it without affecting other
        // callers. The order runs from the first quest to tutorial_end.
        var result = new List<TutorialScreenPhase>
        {
            TutorialScreenPhase.quest_1_1,
            TutorialScreenPhase.tutorial_gacha,
            TutorialScreenPhase.rarity3_job_master,
            TutorialScreenPhase.rarity3_evolution,
            TutorialScreenPhase.rarity4_job_master,
            TutorialScreenPhase.rarity4_evolution,
            TutorialScreenPhase.rarity5_complete,
            TutorialScreenPhase.quest_result,
            TutorialScreenPhase.job_powerup,
            TutorialScreenPhase.job_evolution,
            TutorialScreenPhase.job_change,
            TutorialScreenPhase.tutorial_end,
        };
        return result;
    }

    #region フェーズ判定

    public static bool IsNewTutorialUser
    {
        get
        {
            // This is true whenever an id is set, even 0. HasTutorialCharacter adds the check that
            // the id is positive.
            return User.Instance.PersonInfo.tutorial_character_m_id.HasValue;
        }
    }

    public static bool IsEndFirstQuest
    {
        get
        {
            var questStatusService = User.Instance.QuestStatusService;
            var difficultyQuestStageList = new List<int>(questStatusService.GetUnlockAreas(DifficultyCode.normal));
            // Sorts ascending so that index 0 is the lowest unlocked normal area. For example, {5,
            // 2, 9} gives 2. If no area is unlocked, the index 0 read on the next line throws.
            difficultyQuestStageList.Sort((a, b) => a - b);
            var clearedQuestStageIds = new List<int>(questStatusService.GetClearedQuestStageIds(difficultyQuestStageList[0], DifficultyCode.normal));
            return clearedQuestStageIds.Count > 0;
        }
    }

    public static bool HasTutorialCharacter
    {
        get
        {
            return IsNewTutorialUser && User.Instance.PersonInfo.tutorial_character_m_id.Value > 0;
        }
    }

    public static bool IsEndJobMasterRarity3
    {
        get
        {
            // This guard keeps the property from calling TutorialCharacter when there is no valid
            // tutorial id.
            if (!HasTutorialCharacter)
            {
                return false;
            }

            var jobId = User.Instance.PersonInfo.TutorialBorderIncentiveMaster.rarity3_job_m_id;
            var job = TutorialCharacter.jobs.Find(j => j.JobModel.job_m_id == jobId);
            // The rarity-3 job must be owned and at max level.
            return job != null && job.is_levelmax;
        }
    }

    public static bool IsEndEvolutionRarity3
    {
        get
        {
            if (!HasTutorialCharacter)
            {
                return false;
            }

            // Rarity-3 evolution counts as done once the rarity-4 job exists; its level is not
            // checked.
            var jobId = User.Instance.PersonInfo.TutorialBorderIncentiveMaster.rarity4_job_m_id;
            var job = TutorialCharacter.jobs.Find(j => j.JobModel.job_m_id == jobId);
            return job != null;
        }
    }

    public static bool IsEndJobMasterRarity4
    {
        get
        {
            if (!HasTutorialCharacter)
            {
                return false;
            }

            var jobId = User.Instance.PersonInfo.TutorialBorderIncentiveMaster.rarity4_job_m_id;
            var job = TutorialCharacter.jobs.Find(j => j.JobModel.job_m_id == jobId);
            return job != null && job.is_levelmax;
        }
    }

    public static bool IsEndEvolutionRarity4
    {
        get
        {
            if (!HasTutorialCharacter)
            {
                return false;
            }

            // Likewise, rarity-4 evolution is done when the rarity-5 job is present.
            var jobId = User.Instance.PersonInfo.TutorialBorderIncentiveMaster.rarity5_job_m_id;
            var job = TutorialCharacter.jobs.Find(j => j.JobModel.job_m_id == jobId);
            return job != null;
        }
    }
    #endregion
}
