/*
 * Builds one reward condition per trigger-present master row for a given tutorial character and
 * pairs that character with the job chosen by the trigger's rarity. Each border keeps the trigger
 * row and the quest status service. Route, item and present type are read from the trigger on
 * demand, and Unachieved queries the service on each read. Description and GeoTag are fixed when
 * the border is built. CreateBorders is the only way to create a border.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Peldaria;
using Jalvezo.Common;

namespace Peldaria
{
    public class QuestStageBorder
    {
        /// <summary>
        /// Arguments are rarity, job name and character name; rarity 3 gives
        /// "3:&lt;job&gt;(&lt;character&gt;)".
        /// </summary>
        private const string CharaFullNameFormat = "{0}:{1}({2})";

        private TriggerPresentConditionMaster trigger;
        private QuestStatusService questStatus;

        private QuestStageBorder(TutorialCharacterMaster tutorialBorderMaster, TriggerPresentConditionMaster trigger, QuestStatusService questStatus)
        {
            this.CharaMasterId = tutorialBorderMaster.character_m_id;
            // The trigger's target rarity selects the job id from the character's per-rarity
            // table.
            this.JobMasterId = tutorialBorderMaster.JobIdByRarity[trigger.target_rarity];
            this.trigger = trigger;
            this.questStatus = questStatus;

            // Depends only on the trigger's area, stage and difficulty, not on the character.
            this.GeoTag = new Jackpot.Tuple<int, int, DifficultyCode>(trigger.area_id, trigger.stage_id, trigger.difficulty).GetHashCode();
            this.Description = this.CreateDescription();
        }

        public int CharaMasterId { get; private set; }
        public int JobMasterId { get; private set; }
        public int JobRarity
        {
            get
            {
                return this.trigger.target_rarity;
            }
        }
        public TriggerPresentType PresentType
        {
            get
            {
                return this.trigger.present_type;
            }
        }

        public string Description { get; private set; }

        // Route info
        public int AreaId
        {
            get
            {
                return this.trigger.area_id;
            }
        }
        public int StageId
        {
            get
            {
                return this.trigger.stage_id;
            }
        }
        public DifficultyCode Difficulty
        {
            get
            {
                return this.trigger.difficulty;
            }
        }
        public int ItemId
        {
            get
            {
                return this.trigger.ItemMasterId;
            }
        }

        public int GeoTag { get; private set; }

        /// <summary>
        /// 未達成か
        /// </summary>
        public bool Unachieved
        {
            get
            {
                // Read fresh on every access, so it follows the current clear state; it is true
                // when this stage id is not among the cleared ones for this area and difficulty.
                var stageids = this.questStatus.GetClearedQuestStageIds(this.AreaId, this.Difficulty);
                return !stageids.Any(id => id == this.StageId);
            }
        }

        public static List<QuestStageBorder> CreateBorders(TutorialCharacterMaster tutorialBorderMaster, QuestStatusService questStatus)
        {
            TriggerPresentConditionMaster[] triggers;
            using (var cnn = new TriggerPresentConditionMasterConnection())
            {
                // All trigger rows are loaded before the null check; with no character the method
                // returns an empty list.
                triggers = cnn.GetAll().ToArray();
            }

            var borders = new List<QuestStageBorder>();
            if (tutorialBorderMaster != null)
            {
                foreach (var target in triggers)
                {
                    var border = new QuestStageBorder(tutorialBorderMaster, target, questStatus);
                    borders.Add(border);
                }
            }

            return borders;
        }

        private string CreateDescription()
        {
            string charaName = string.Empty;
            string jobName = string.Empty;
            using (var cnn = new CharacterMasterConnection())
            using (var jobCnn = new JobModelMasterConnection())
            {
                charaName = cnn.GetById(this.CharaMasterId).Name;
                jobName = jobCnn.GetById(this.JobMasterId).Name;
            }

            // The formatted name becomes the argument of the trigger's localized title.
            var target = string.Format(QuestStageBorder.CharaFullNameFormat, this.trigger.target_rarity, jobName, charaName);
            return Localizer.Translate(this.trigger.title, target);
        }
    }
}
