/*
 * Gives the nested QuestClearResponse a constructor that copies a multiplayer clear response,
 * mostly field by field from the response and its history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;

public partial class QuestResultSceneController
{
    private partial class QuestClearResponse
    {
        /// <summary>
        /// The multiplayer clear: the players' numbers (initial_person_list) select the
        /// multiplayer rewards, the partners are the helpers, and the luck drops come per key of
        /// stage_drop.
        /// </summary>
        public QuestClearResponse(MultiQuestStageClearResponse response)
        {
            person = response.person;
            stageUnlocked = response.stage_unlocked;
            nextArea = response.next_area;
            nextDifficulty = response.next_difficulty;
            characterExp = response.history.character_exp;
            // Derived as a difference from the exp User still holds, e.g. 1250 - 1000 gives 250,
            // so PersonInfo must be non-null and not yet updated to the new person.
            personExp = person.exp - User.Instance.PersonInfo.exp;
            masterBonuses = response.master_bonuses;
            coin = response.history.total_coin;
            // A null list becomes empty so later reads need no null check; helpers below gets the
            // same treatment.
            playerNumList = response.history.initial_person_list ?? new List<int>();
            enemyDrops = response.history.enemy_drop;
            luckDropItems = new Dictionary<int, int>();
            if (response.history.stage_drop != null)
            {
                // Each key and value goes through Convert.ToInt32, e.g. key "2" with value "105"
                // gives luckDropItems[2] = 105; entries whose item id is 0 are left out.
                foreach (DictionaryEntry drop in response.history.stage_drop)
                {
                    int itemId = Convert.ToInt32(drop.Value);
                    if (itemId != 0)
                        luckDropItems[Convert.ToInt32(drop.Key)] = itemId;
                }
            }
            incentiveMissions = response.IncentiveMissions;
            helpers = response.history.partners ?? new List<SimplePerson>();
            friendIds = response.friend_person_ids;
            firstEncounters = response.first_encounters;
            missionAllClearIncentive = response.mission_comp_incentive;
            areaClearIncentive = response.area_first_clear_incentive;
            stageClearIncentive = response.stage_first_clear_incentive;
            encountAchieveCount = response.encounter_achieved_count;
            encountAchieveSum = response.first_encount_summery_count;
            // Null when the history has no random drop.
            adventQuestDropItem = response.history.random_drop != null ? response.history.random_drop.incentive : null;
        }
    }
}
