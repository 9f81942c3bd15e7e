/*
 * Keeps the quest unlock flags used by the quest map: an unlocked area id, an unlocked difficulty,
 * and whether a normal stage and a multiplayer stage were unlocked. One shared instance is loaded
 * lazily from a JSON string in PlayerPrefs, or is created empty and saved at once when nothing is
 * stored. Update replaces the flags, recomputes the stage and multiplayer flags from the current
 * quest's stage table, and then saves, so the stored JSON follows every update.
 */
using System.Collections.Generic;
using System.Linq;

using Peldaria;


using MiniJSON;

using UnityEngine;

public class QuestMapEffectManager
{
    /// <summary>
    /// These keys are used both in the saved JSON and by the dictionary constructor.
    /// </summary>
    private static readonly string KeyUnlockedAreaId = "unlocked_area_id";
    private static readonly string KeyUnlockedDifficulty = "unlocked_difficulty";
    private static readonly string KeyIsStageUnlocked = "is_stage_unlocked";
    private static readonly string KeyIsMultiUnlocked = "is_multi_unlocked";

    private static QuestMapEffectManager instance;

    public QuestMapEffectManager(int? unlockedAreaId, int? unlockedDifficulty, bool isStageUnlocked, bool isMultiUnlocked)
    {
        this.UnlockedAreaId = unlockedAreaId;
        this.IsNormalStageUnlocked = isStageUnlocked;
        this.UnlockedDifficulty = unlockedDifficulty;
        this.IsMultiUnlocked = isMultiUnlocked;
    }

    public QuestMapEffectManager(Dictionary<string, object> dict)
    {
        // A missing key leaves the property at its default, null or false.
        if (dict.ContainsKey(KeyUnlockedAreaId))
        {
            // MiniJSON reads whole numbers as long, so the value is cast to long? and narrowed to
            // int?; a JSON null stays null.
            var id = (long?)dict[KeyUnlockedAreaId];
            this.UnlockedAreaId = id.HasValue ? (int?)id.Value : null;
        }

        if (dict.ContainsKey(KeyUnlockedDifficulty))
        {
            var dif = (long?)dict[KeyUnlockedDifficulty];
            this.UnlockedDifficulty = dif.HasValue ? (int?)dif.Value : null;
        }

        if (dict.ContainsKey(KeyIsStageUnlocked))
        {
            this.IsNormalStageUnlocked = (bool)dict[KeyIsStageUnlocked];
        }

        if (dict.ContainsKey(KeyIsMultiUnlocked))
        {
            this.IsMultiUnlocked = (bool)dict[KeyIsMultiUnlocked];
        }
    }

    public static QuestMapEffectManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Stored data takes priority; otherwise an empty state is written at once, so
                // later reads find the key.
                if (PlayerPrefsUtil.HasKey(PrefKey.UNLOCKED_QUEST))
                {
                    var json = PlayerPrefsUtil.GetString(PrefKey.UNLOCKED_QUEST);
                    var dict = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
                    instance = new QuestMapEffectManager(dict);
                }
                else
                {
                    instance = new QuestMapEffectManager(null, null, false, false);
                    Save();
                }
            }

            return instance;
        }
    }

    public int? UnlockedAreaId { get; set; }

    public int? UnlockedDifficulty { get; set; }

    public bool IsNormalStageUnlocked { get; set; }

    public bool IsMultiUnlocked { get; set; }

    public bool IsAreaUnlocked
    {
        get
        {
            return this.UnlockedAreaId.HasValue;
        }
    }

    public bool IsDifficultyUnlocked
    {
        get
        {
            return this.UnlockedDifficulty.HasValue;
        }
    }

    /// <summary>
    /// Arguments left out reset the difficulty to null and the stage flag to false.
    /// </summary>
    public void Update(int? unlockedAreaId, int? unlockedDifficulty = null, bool isStageUnlocked = false)
    {
        this.UnlockedAreaId = unlockedAreaId;
        this.UnlockedDifficulty = unlockedDifficulty;
        this.IsNormalStageUnlocked = isStageUnlocked;
        // This must run before Save so the saved JSON holds the recomputed stage and multiplayer
        // flags.
        this.SetMultiAndStageRelease();
        Save();
    }

    #region SERIALIZATION

    public Dictionary<string, object> Serialize()
    {
        var dic = new Dictionary<string, object>();

        dic.Add(KeyUnlockedAreaId, this.UnlockedAreaId);
        dic.Add(KeyUnlockedDifficulty, this.UnlockedDifficulty);
        dic.Add(KeyIsStageUnlocked, this.IsNormalStageUnlocked);
        dic.Add(KeyIsMultiUnlocked, this.IsMultiUnlocked);

        return dic;
    }

    #endregion

    public override string ToString()
    {
        return "UnlockedQuest("
            + "unlocked_area_id=" + this.UnlockedAreaId
            + ", unlocked_difficulty=" + this.UnlockedDifficulty
            + ", is_stage_unlocked=" + this.IsNormalStageUnlocked
            + ", is_multi_unlocked=" + this.IsMultiUnlocked
            + ")";
    }

    /// <summary>
    /// Serializes the static instance, not the caller, so Instance must already have been created.
    /// </summary>
    public static void Save()
    {
        var json = MiniJSON.Json.Serialize(instance.Serialize());
        PlayerPrefsUtil.SetString(PrefKey.UNLOCKED_QUEST, json);
    }
    /// <summary>
    /// IsMultiUnlocked is reset to false first; if no stage was unlocked the method stops there.
    /// </summary>
    private void SetMultiAndStageRelease()
    {
        IsMultiUnlocked = false;
        if (!IsNormalStageUnlocked)
        {
            return;
        }

        List<QuestStageConstMaster> stages;
        using (var cnn = new QuestStageConstMasterConnection())
        {
            // Only stages of the current quest's area and difficulty are considered.
            stages = cnn.GetByAreaAndDifficulty(CurrentQuest.Instance.AreaId, CurrentQuest.Instance.Difficulty).ToList();
        }

        // このステージを解除条件も持つクエストがあったら解除する
        var normalExist = stages.Where(stage => stage.locking_stage_id == CurrentQuest.Instance.StageId)
            .Where(stage => !stage.multiplay_only)
            .FirstOrDefault();
        var multiExist = stages.Where(stage => stage.locking_stage_id == CurrentQuest.Instance.StageId)
            .Where(stage => stage.multiplay_only)
            .FirstOrDefault();

        // マルチの解除条件があるが、同じノーマルの解除条件はなかったならマルチが解除
        if (multiExist != null)
        {
            // For example, if the current stage is 5 and only a multiplay_only stage has
            // locking_stage_id 5, multiplayer becomes unlocked and the normal stage flag is
            // cleared; if neither kind of stage exists, the normal flag keeps the value passed to
            // Update.
            IsMultiUnlocked = true;
            if (normalExist == null)
            {
                IsNormalStageUnlocked = false;
            }
        }
    }
}
