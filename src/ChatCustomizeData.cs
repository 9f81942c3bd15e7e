/*
 * Holds the chat word selections for two tabs, custom and favorite, as key-to-flag dictionaries
 * with running counts, and stores them in PlayerPrefs as bit masks. The lazily created singleton
 * loads the saved masks on first access. Save writes them back, and Release drops the instance so
 * the next access reloads. Custom keys are ChatWordPrefix plus 21 to 50 and favorite keys are
 * ChatWordPrefix plus 1 to 50, so every custom key also has a favorite entry. A favorite past the
 * first 20 words is listed only while the same key is chosen on the custom tab, and unchoosing it
 * there clears its favorite flag.
 */
using System.Collections.Generic;
using Jalvezo.Common;

/// <summary>
/// チャットワード編集のデータを管理するクラス
/// </summary>
public class ChatCustomizeData
{
    /// <summary>
    /// インスタンス
    /// </summary>
    private static ChatCustomizeData instance;

    /// <summary>
    /// カスタムで選択している数
    /// </summary>
    private int selectedCustomWordCount;

    /// <summary>
    /// お気に入りで選択している数
    /// </summary>
    private int selectedFavoriteWordCount;

    /// <summary>
    /// カスタムで選択しているキーと選択状態
    /// </summary>
    private Dictionary<string, bool> customWordSelect = new Dictionary<string, bool>();

    /// <summary>
    /// お気に入りで選択しているキーと選択状態
    /// </summary>
    private Dictionary<string, bool> favoriteWordSelect = new Dictionary<string, bool>();

    /// <summary>
    /// カスタムで選択しているワードのリスト
    /// </summary>
    private List<string> selectedCustomWordList = new List<string>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private ChatCustomizeData()
    {
        // Both loops add keys in ascending number order. The status lists and bit masks below are
        // built by enumerating these dictionaries, so they depend on that order.
        for (var i = 0; i < CustomWordCount; i++)
        {
            this.customWordSelect.Add(GetCustomWord(i), false);
        }

        for (var i = 0; i < WordCount; i++)
        {
            // Favorite keys count from 1, giving prefix+1 through prefix+50.
            this.favoriteWordSelect.Add(DictionaryKeys.ChatCustomize.ChatWordPrefix + (i + 1), false);
        }
    }

    /// <summary>
    /// WordCount sizes the favorite dictionary. UseWordCount is the length every status list is
    /// padded to and the number of custom mask bits Load reads.
    /// </summary>
    public static readonly int WordCount = 50; // 定型文数
    public static readonly int UseWordCount = 30; // 使用定型文数
    /// <summary>
    /// With CustomWordTopIndex 21, thirty custom words cover numbers 21 to 50.
    /// </summary>
    public static readonly int CustomWordCount = 30; // カスタムに使用する定型文数

    /// <summary>
    /// デフォルトの一部の定型文
    /// </summary>
    public static readonly int FixedWordCount = 20;

    /// <summary>
    /// カスタムワードの先頭のID
    /// </summary>
    public static readonly int CustomWordTopIndex = 21;

    /// <summary>
    /// These limits are checked by the Update methods and also set how many slots the GetSelected
    /// lists are padded to.
    /// </summary>
    public static readonly int SelectMaxCustomWord = 10; // カスタム時の選択上限数
    public static readonly int SelectMaxFavoriteWord = 10; // お気に入り時の選択上限数

    /// <summary>
    /// 初期選択指定
    /// </summary>
    public static int DefaultFavoriteWord = 66815;

    /// <summary>
    /// インスタンス
    /// </summary>
    public static ChatCustomizeData Instance
    {
        // The first access builds the key tables and then calls Load, so saved selections are
        // already applied before any caller sees the instance.
        get
        {
            if (instance == null)
            {
                instance = new ChatCustomizeData();
                instance.Load();
            }

            return instance;
        }
    }

    public static void Release()
    {
        // After Release, the next Instance access builds a new object and reloads from
        // PlayerPrefs. Any changes that were not saved are lost.
        instance = null;
    }

    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
        // Each status list entry maps to one bit, with the first entry on bit 0. For example,
        // statuses true, false, true give 1 | 4 = 5. The lists have 30 entries, so the mask fits
        // in an int.
        var index = 1;
        var customStatus = this.GetSelectStatusCustom();
        var customBitFlag = 0;
        foreach (var stat in customStatus)
        {
            if (stat)
            {
                customBitFlag |= index;
            }

            index = index << 1;
        }

        PlayerPrefsUtil.SetInt(PrefKey.CHAT_CUSTOMIZE_CUSTOM_WORD, customBitFlag);

        index = 1;
        // The favorite mask follows the filtered order of GetSelectStatusFavorite: the 20 fixed
        // words, then the chosen custom words, then false padding. Load rebuilds the keys in that
        // same order.
        var favoriteStatus = this.GetSelectStatusFavorite();
        var favoriteBitFlag = 0;
        foreach (var stat in favoriteStatus)
        {
            if (stat)
            {
                favoriteBitFlag |= index;
            }

            index = index << 1;
        }

        PlayerPrefsUtil.SetInt(PrefKey.CHAT_CUSTOMIZE_FAVORITE_WORD, favoriteBitFlag);

        PlayerPrefsUtil.Save();
    }


    /// <summary>
    /// カスタムの選択状態を更新する
    /// </summary>
    /// <param name="key">定型文に対応するキー</param>
    /// <param name="isSelect">true:選択状態 false:選択解除</param>
    public bool UpdateSelectStatusCustom(string key, bool isSelect)
    {
        // 存在しないキーの時にはfalse
        if (!this.customWordSelect.ContainsKey(key))
        {
            return false;
        }

        // 同一の選択状態の場合は処理を行わない
        if (this.customWordSelect[key] == isSelect)
        {
            return false;
        }

        if (isSelect)
        {
            // 選択上限数を超えている場合には選択状態にしない
            if (this.selectedCustomWordCount >= SelectMaxCustomWord)
            {
                return false;
            }

            // A key enters selectedCustomWordList only once. The count rises by one with each
            // accepted select.
            this.customWordSelect[key] = isSelect;
            if (!this.selectedCustomWordList.Contains(key))
            {
                this.selectedCustomWordList.Add(key);
            }

            this.selectedCustomWordCount++;
        }
        else
        {
            // 選択している数が0の場合には処理を行わない
            if (this.selectedCustomWordCount == 0)
            {
                return false;
            }

            this.customWordSelect[key] = isSelect;
            if (this.selectedCustomWordList.Contains(key))
            {
                this.selectedCustomWordList.Remove(key);
            }

            // Unchoosing a custom word also clears its favorite flag and lowers the favorite
            // count. This keeps the favorite count equal to the number of set favorite flags.
            if (this.favoriteWordSelect[key])
            {
                this.favoriteWordSelect[key] = false;
                this.selectedFavoriteWordCount--;
            }

            this.selectedCustomWordCount--;
        }

        return true;
    }

    /// <summary>
    /// お気に入りの選択状態を更新する
    /// </summary>
    /// <param name="key">変更する定型文に対応するキー</param>
    /// <param name="isSelect">true:選択状態 false:選択解除</param>
    public bool UpdateSelectStatusFavorite(string key, bool isSelect)
    {
        // 存在しないキーの時にはfalse
        if (!this.favoriteWordSelect.ContainsKey(key))
        {
            return false;
        }

        // 同一の選択状態の場合は処理を行わない
        if (this.favoriteWordSelect[key] == isSelect)
        {
            return false;
        }

        if (isSelect)
        {
            // 選択上限数を超えている場合には選択状態にしない
            if (this.selectedFavoriteWordCount >= SelectMaxFavoriteWord)
            {
                return false;
            }

            // Favorites only change a flag and the count. No list is kept for them, so their order
            // comes from the dictionary.
            this.selectedFavoriteWordCount++;
        }
        else
        {
            // 選択している数が0の場合には処理を行わない
            if (this.selectedFavoriteWordCount == 0)
            {
                return false;
            }

            this.selectedFavoriteWordCount--;
        }

        this.favoriteWordSelect[key] = isSelect;
        return true;
    }

    /// <summary>
    /// カスタムの選択している状態をすべてクリアする
    /// </summary>
    public void ClearSelectCustomWord()
    {
        // The keys are copied before the loop so the dictionary can be written inside it.
        var keys = new List<string>(this.customWordSelect.Keys);
        foreach (var key in keys)
        {
            this.customWordSelect[key] = false;

            // Every custom key also has a favorite entry. Clearing it there keeps the favorite
            // count in step with the flags.
            if (this.favoriteWordSelect[key])
            {
                this.favoriteWordSelect[key] = false;
                this.selectedFavoriteWordCount--;
            }
        }

        this.selectedCustomWordList.Clear();
        this.selectedCustomWordCount = 0;
    }

    /// <summary>
    /// お気に入りの選択している状態をすべてクリアする
    /// </summary>
    public void ClearSelectFavoriteWord()
    {
        var keys = new List<string>(this.favoriteWordSelect.Keys);
        foreach (var key in keys)
        {
            this.favoriteWordSelect[key] = false;
        }

        this.selectedFavoriteWordCount = 0;
    }

    public List<string> GetSelectedCustomWord()
    {
        var list = new List<string>();
        foreach (var key in this.customWordSelect.Keys)
        {
            if (this.customWordSelect[key])
            {
                list.Add(key);
            }
        }
        // The result holds at least SelectMaxCustomWord entries, padded with empty strings. For
        // example, 3 chosen words give 3 keys followed by 7 empty strings.
        for (var i = SelectMaxCustomWord - list.Count; i > 0; i--)
        {
            list.Add(string.Empty);
        }

        return list;
    }

    public List<string> GetSelectedFavoriteWord()
    {
        var list = new List<string>();
        foreach (var key in this.favoriteWordSelect.Keys)
        {
            if (this.favoriteWordSelect[key])
            {
                list.Add(key);
            }
        }
        // The padding works the same way here, up to SelectMaxFavoriteWord entries.
        for (var i = SelectMaxFavoriteWord - list.Count; i > 0; i--)
        {
            list.Add(string.Empty);
        }

        return list;
    }

    public List<bool> GetSelectStatusCustom()
    {
        var list = new List<bool>();
        // This holds one flag per custom word, 30 in all, in key order.
        foreach (var val in this.customWordSelect.Values)
        {
            list.Add(val);
        }

        return list;
    }

    public List<bool> GetSelectStatusFavorite()
    {
        var list = new List<bool>();
        var counter = 0;
        foreach (var key in this.favoriteWordSelect.Keys)
        {
            counter++;
            // counter starts at 1, so the first 20 keys (counter 1 to 20) are always listed. Later
            // keys appear only while they are chosen on the custom tab. For example, with custom
            // words 23 and 40 chosen, the list holds 22 real flags and 8 padding falses.
            if (counter < CustomWordTopIndex)
            {
                var isSelected = this.favoriteWordSelect[key];
                list.Add(isSelected);
                continue;
            }

            if (this.selectedCustomWordList.Contains(key))
            {
                var isSelected = this.favoriteWordSelect[key];
                list.Add(isSelected);
            }
        }

        // UseWordCountに満たない分をfalseで埋める。
        for (var i = UseWordCount - list.Count; i > 0; i--)
        {
            list.Add(false);
        }

        return list;
    }

    /// <summary>
    /// PlayerPrefsから保存されている情報を読み込む
    /// </summary>
    private void Load()
    {
        // カスタムの選択状態を読み込む
        var customBitFlag = PlayerPrefsUtil.GetInt(PrefKey.CHAT_CUSTOMIZE_CUSTOM_WORD, 0);
        var index = 1;
        // Bit i set means custom word i, whose key is prefix+(21+i). For example, a mask of 5
        // selects prefix+21 and prefix+23.
        for (var i = 0; i < UseWordCount; i++)
        {
            if ((customBitFlag & index) > 0)
            {
                var custom = this.GetCustomWord(i);
                this.customWordSelect[custom] = true;
                this.selectedCustomWordList.Add(custom);
                this.selectedCustomWordCount++;
            }
            index = index << 1;
        }

        // お気に入りの選択状態を読み込む
        var favorites = new List<string>();
        for (var i = 1; i <= FixedWordCount; i++)
        {
            favorites.Add(DictionaryKeys.ChatCustomize.ChatWordPrefix + i);
        }
        // The favorite mask is decoded against the 20 fixed keys followed by the chosen custom
        // keys in ascending order. Bits after bit 19 therefore count only for custom words that
        // are chosen.
        favorites.AddRange(this.selectedCustomWordList);

        // When no value has been saved, DefaultFavoriteWord is used as the mask.
        var favoriteBitFlag = PlayerPrefsUtil.GetInt(PrefKey.CHAT_CUSTOMIZE_FAVORITE_WORD, DefaultFavoriteWord);
        index = 1;
        for (var i = 0; i < favorites.Count; i++)
        {
            if ((favoriteBitFlag & index) > 0)
            {
                this.favoriteWordSelect[favorites[i]] = true;
                this.selectedFavoriteWordCount++;
            }
            index = index << 1;
        }
    }

    /// <summary>
    /// カスタムワードのキー取得
    /// </summary>
    /// <param name="index">カスタムワードのインデックス</param>
    /// <returns>定型文のキー</returns>
    private string GetCustomWord(int index)
    {
        // Index 0 gives prefix+21 and index 29 gives prefix+50.
        return DictionaryKeys.ChatCustomize.ChatWordPrefix + (index + ChatCustomizeData.CustomWordTopIndex);
    }
}
