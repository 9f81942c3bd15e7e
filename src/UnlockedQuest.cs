/*
 * Keeps quest unlock state (area, difficulty, normal stage and multiplayer) as a lazily created
 * singleton stored as JSON in player prefs. The first Instance access either loads the saved JSON
 * or creates an empty state and saves it at once. Update sets the area, difficulty and stage
 * values and recomputes the multiplayer flag from stage master data for the current quest, then
 * saves. Save writes the static instance, not the object it is called on.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using MiniJSON;

// クエストのアンロック情報。
public class UnlockedQuest
{
    private static readonly string KeyUnlockedAreaId = "unlocked_area_id";
    private static readonly string KeyUnlockedDifficulty = "unlocked_difficulty";
    private static readonly string KeyIsStageUnlocked = "is_stage_unlocked";
    private static readonly string KeyIsMultiUnlocked = "is_multi_unlocked";


    private static UnlockedQuest instance;
    public static UnlockedQuest Instance {
        get {
            if (instance == null) {
                if (PlayerPrefsUtil.HasKey(PrefKey.UNLOCKED_QUEST)) {
                    // 保存済みの場合、読み込む
                    string json = PlayerPrefsUtil.GetString(PrefKey.UNLOCKED_QUEST);
                    // MiniJSON yields integers as long and booleans as bool, which the dictionary
                    // constructor's casts rely on.
                    var dict = Json.Deserialize(json) as Dictionary<string, object>;
                    instance = new UnlockedQuest(dict);
                }
                else {
                    // 新規作成して保存
                    instance = new UnlockedQuest(null, null, false, false);
                    // Save reads the static field, so it must run after instance is assigned.
                    Save();
                }
            }
            return instance;
        }
    }

    // アンロック済みエリアのid。
    public int? UnlockedAreaId {
        get;
        set;
    }

    // アンロック済み難易度のid。
    public int? UnlockedDifficulty {
        get;
        set;
    }

    // 通常クエストのステージがアンロック済みか。
    public bool IsNormalStageUnlocked {
        get;
        set;
    }

    // マルチがアンロック済みか。
    public bool IsMultiUnlocked {
        get;
        set;
    }

    public bool IsAreaUnlocked
    {
        // An area counts as unlocked whenever any id is stored, zero included.
        get { return UnlockedAreaId.HasValue; }
    }

    public bool IsDifficultyUnlocked
    {
        get { return UnlockedDifficulty.HasValue; }
    }

    // アンロック情報を一括で更新。
    public void Update(int? unlockedAreaId, int? unlockedDifficulty, bool isStageUnlocked)
    {
        UnlockedAreaId = unlockedAreaId;
        UnlockedDifficulty = unlockedDifficulty;
        IsNormalStageUnlocked = isStageUnlocked;
        // This runs after the assignments because it reads IsNormalStageUnlocked and may clear it;
        // the multiplayer flag has no parameter and is always recomputed here.
        SetMultiAndStageRelease();
        Save();
    }

    public Dictionary<string, object> Serialize()
    {
        var dict = new Dictionary<string, object>();
        // A null id is stored as null and reads back as null through the dictionary constructor.
        dict[KeyUnlockedAreaId] = UnlockedAreaId;
        dict[KeyUnlockedDifficulty] = UnlockedDifficulty;
        dict[KeyIsStageUnlocked] = IsNormalStageUnlocked;
        dict[KeyIsMultiUnlocked] = IsMultiUnlocked;
        return dict;
    }

    // Dictionaryから作成するコンストラクタ。
    public UnlockedQuest(Dictionary<string, object> dict)
    {
        // A missing key leaves that property at its default: null for the ids and false for the
        // flags.
        if (dict.ContainsKey(KeyUnlockedAreaId))
        {
            // The value is cast through long? because deserialized numbers arrive as long; a JSON
            // null stays null, and 12 becomes (int?)12.
            int? unlockedAreaId = (long?)dict[KeyUnlockedAreaId] == null ? null : (int?)((long?)dict[KeyUnlockedAreaId]);
            UnlockedAreaId = unlockedAreaId;
        }
        if (dict.ContainsKey(KeyUnlockedDifficulty))
        {
            int? unlockedDifficulty = (long?)dict[KeyUnlockedDifficulty] == null ? null : (int?)((long?)dict[KeyUnlockedDifficulty]);
            UnlockedDifficulty = unlockedDifficulty;
        }
        if (dict.ContainsKey(KeyIsStageUnlocked))
        {
            IsNormalStageUnlocked = (bool)dict[KeyIsStageUnlocked];
        }
        if (dict.ContainsKey(KeyIsMultiUnlocked))
        {
            IsMultiUnlocked = (bool)dict[KeyIsMultiUnlocked];
        }
    }

    // コンストラクタ。
    public UnlockedQuest(int? unlockedAreaId, int? unlockedDifficulty, bool isStageUnlocked, bool isMultiUnlocked)
    {
        UnlockedAreaId = unlockedAreaId;

        IsNormalStageUnlocked = isStageUnlocked;
        UnlockedDifficulty = unlockedDifficulty;
        IsMultiUnlocked = isMultiUnlocked;
    }

    // 保存。
    public static void Save()
    {
        string serializedJson = Json.Serialize(instance.Serialize());
        PlayerPrefsUtil.SetString(PrefKey.UNLOCKED_QUEST, serializedJson);
    }

    // マルチとストーリーステージの解放判定
    private void SetMultiAndStageRelease()
    {
        // The flag is reset first, so it is false whenever the normal stage is locked or no
        // multiplayer-only stage is gated by the current one.
        IsMultiUnlocked = false;
        if (!IsNormalStageUnlocked) return;
        List<QuestStageConstMaster> stageList;
        using (var stageConnection = new QuestStageConstMasterConnection())
        {
            // Only stages in the current quest's area and difficulty are considered; the
            // connection is disposed before any filtering.
            stageList = stageConnection.GetByAreaAndDifficulty(CurrentQuest.Instance.AreaId, CurrentQuest.Instance.Difficulty).ToList();
        }

        // Both lookups take stages whose locking_stage_id is the current stage: multiEntryQuest is
        // the first one that is not multiplayer-only, and storyFirstQuest is the first one that
        // is.
        var multiEntryQuest = stageList.Where(stage => stage.locking_stage_id == CurrentQuest.Instance.StageId).Where(stage => !stage.multiplay_only).FirstOrDefault();
        var storyFirstQuest = stageList.Where(stage => stage.locking_stage_id == CurrentQuest.Instance.StageId).Where(stage => stage.multiplay_only).FirstOrDefault();
        // If the current stage gates only multiplayer-only stages, multi becomes true and the
        // normal stage flag false. If it gates both kinds, both flags end true. If it gates none
        // of the multiplayer-only kind, multi stays false.
        if (storyFirstQuest != null)
        {
            IsMultiUnlocked = true;
            if (multiEntryQuest == null) 
            {
                   IsNormalStageUnlocked = false;
            }
        }
    }

    public override string ToString()
    {
        // Null ids print as empty text here.
        return "UnlockedQuest(unlocked_area_id=" + UnlockedAreaId + ", unlocked_difficulty=" + UnlockedDifficulty + ", is_stage_unlocked=" + IsNormalStageUnlocked + ", is_multi_unlocked=" + IsMultiUnlocked + ")";
    }
}
