/*
 * Releases loaded sound banks by name, using SoundManager.Instance.LoadedBanks as the list of what
 * is loaded. Each public static method picks keyword substrings and hands them to Unload, which
 * calls UnloadBank for every loaded bank whose name contains (or, with isContains false, lacks)
 * the keyword. UnloadSceneMove defers its sweep through TimeManager. CheckStackBgmBanks caps the
 * number of BGM banks, except while the Quest scene is current.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// SoundBank管理crass
/// </summary>
public class SoundBankManager : MonoBehaviour
{
    #region fields
    /// <summary>
    /// UninitializeSD後の読み込みを防ぐため、
    /// シーン切替とUnloadsoundbank呼び出しの時間間隔
    /// </summary>
    static readonly float UnloadSceneMoveDelay = 0.3f;

    /// <summary>
    /// キャラボイスの接尾キーワード
    /// </summary>
    static readonly string CharacterVoiceKeyword = "CHA_ALL";

    /// <summary>
    /// シナリオの接尾キーワード
    /// </summary>
    static readonly string ScenarioKeyword = "SCE";

    /// <summary>
    /// シナリオチャプター時の接頭（Title > Scenario）
    /// </summary>
    static readonly string ScenarioChapterKeyword = "CHAPTER";

    /// <summary>
    /// クエストの接尾キーワード
    /// </summary>
    static readonly string BattleKeyword = "BTL";

    /// <summary>
    /// クエストUIの接尾キーワード
    /// </summary>
    static readonly string BattleUIKeyword = "BTL_UI";

    /// <summary>
    /// クエスト.エレメント変化
    /// </summary>
    static readonly string BattleUIConversionKeyword = "BTL_UI_CONVERSION";

    /// <summary>
    /// クエスト.マナ爆発
    /// </summary>
    static readonly string ManaburstKeyword = "BTL_UI_FEVER";

    /// <summary>
    /// ジョブの接尾キーワード
    /// </summary>
    static readonly string JobKeyword = "JOB";

    /// <summary>
    /// スキルの接尾キーワード
    /// </summary>
    static readonly string SkillKeyword = "SKL";

    /// <summary>
    /// 敵の接尾キーワード
    /// </summary>
    static readonly string EnemyKeyword = "EN_";

    /// <summary>
    /// クエストBGMの接頭キーワード
    /// </summary>
    static readonly string QuestBgmKeyword = "BGM_BTL";

    /// <summary>
    /// 環境音の接尾キーワード
    /// </summary>
    static readonly string AmbientKeyword = "AMB";

    /// <summary>
    /// Used only as an exclusion: UnloadExceptCommonUI and UnloadSceneMove keep banks whose names
    /// contain it.
    /// </summary>
    static readonly string CommonUIKeyword = "COMMON_UI";

    /// <summary>
    /// スタック可能なBANKの数
    /// 当該数以上なら古いBANKから開放する
    /// </summary>
    static readonly int StackBankMax = 3;
    #endregion

    #region singleton
    /// <summary>
    /// キャラボイスの参照開放
    /// </summary>
    public static void UnloadCharacterVoice()
    {
        // Matching is by substring anywhere in the bank name, not by prefix or exact name.
        Unload(CharacterVoiceKeyword, true);
    }

    /// <summary>
    /// シナリオの参照開放
    /// </summary>
    public static void UnloadScenario()
    {
        Unload(ScenarioKeyword, true);
        Unload(ScenarioChapterKeyword, true);
    }

    /// <summary>
    /// 敵ボイスの参照開放
    /// </summary>
    public static void UnloadEnemy()
    {
        Unload(EnemyKeyword, true);
    }

    /// <summary>
    /// ユニーク敵ボイスの参照開放
    /// </summary>
    public static void UnloadEnemyUnique()
    {
        // These three calls release banks containing EN_1, EN_2 or EN_3. By substring they also
        // catch names such as EN_10, and UnloadEnemy's plain EN_ match already includes all of
        // them.
        Unload(EnemyKeyword + "1", true);
        Unload(EnemyKeyword + "2", true);
        Unload(EnemyKeyword + "3", true);
    }

    /// <summary>
    /// ジョブの参照開放
    /// </summary>
    public static void UnloadJob()
    {
        Unload(JobKeyword, true);
    }

    /// <summary>
    /// スキルの参照開放
    /// </summary>
    public static void UnloadSkill()
    {
        Unload(SkillKeyword, true);
        UnloadEnemyUnique();
    }

    /// <summary>
    /// クエストUIの参照開放
    /// </summary>
    public static void UnloadQuestUI()
    {
        Unload(BattleUIKeyword, true);
    }

    /// <summary>
	/// クエストUIエレメント変化の参照開放
	/// </summary>
    public static void UnloadQuestUIConversion()
    {
        Unload(BattleUIConversionKeyword, true);
    }

    /// <summary>
	/// クエストUIマナ爆発の参照開放
	/// </summary>
    public static void UnloadQuestUIFever()
    {
        Unload(ManaburstKeyword, true);
    }

    /// <summary>
    /// キャラクタコモンボイスの参照開放
    /// </summary>
    public static void UnloadCharacterCommonVoice()
    {
        Unload(ScenarioKeyword, true);
    }

    /// <summary>
    /// クエストBGMの参照解放
    /// </summary>
    public static void UnloadQuestBgm()
    {
        Unload(QuestBgmKeyword, true);
    }

    /// <summary>
    /// クエストの参照開放
    /// </summary>
    public static void UnloadQuest()
    {
        // Because matching is by substring, BTL also catches every bank containing BTL_UI,
        // BTL_UI_CONVERSION, BTL_UI_FEVER or BGM_BTL. The quest BGM and UI banks therefore go too.
        Unload(BattleKeyword, true);
        Unload(AmbientKeyword, true);
		Unload(JobKeyword, true);
		Unload(EnemyKeyword, true);
    }

    /// <summary>
    /// 「COMMON_UI」を除く全参照開放
    /// </summary>
    public static void UnloadExceptCommonUI()
    {
        // With isContains false, every bank whose name lacks COMMON_UI is released, including BGM
        // banks.
        Unload(CommonUIKeyword, false);
    }


    /// <summary>
    /// シーン遷移時に参照開放(COMMON系、BGMを除く)
    /// </summary>
    public static void UnloadSceneMove()
    {
        // コールバックの最後に処理
        TimeManager.Instance.Add(UnloadSceneMoveDelay, 
        () => 
        {
            // The sweep iterates over a copy so the loop is unaffected if unloading changes
            // LoadedBanks. It runs after the 0.3-second delay, not at the time of the call.
            var temporary_loadedbanks = new List<string>(SoundManager.Instance.LoadedBanks);
            foreach (var loadedbank in temporary_loadedbanks)
            {
                //「UI」を含む参照または「BGM」を含む参照は対象外
                if (loadedbank.Contains(CommonUIKeyword)) continue;
                // Any name containing BGM is kept, which includes the quest BGM banks.
                if (loadedbank.Contains("BGM")) continue;

                //参照の開放
                UnloadBank(loadedbank);
            }
        });
    }

    // BGMバンク数が上限を超えた分を先頭から開放
    public static void CheckStackBgmBanks()
    {
        // In the Quest scene the BGM stack is left untouched, however many BGM banks are loaded.
        if (SceneManager.CurrentSceneName == SceneName.Quest)
        {
            return;
        }

        // This relies on LoadedBanks order: the first entries are treated as the oldest. For
        // example, with 5 BGM banks and a maximum of 3, overCount is 2, so bgmBanks[0] and
        // bgmBanks[1] are released.
        var bgmBanks = SoundManager.Instance.LoadedBanks.Where(bankName => bankName.Contains("BGM")).ToList();
        if (bgmBanks.Count > StackBankMax)
        {
            var overCount = bgmBanks.Count - StackBankMax;
            for (int i = 0; i < overCount; i++)
            {
                UnloadBank(bgmBanks[i]);
            }
        }
    }

    /// <summary>
    /// 参照開放
    /// </summary>
    /// <param name="keyword">参照開放対象のキーワード</param>
    /// <param name="isContains">一致する参照（逆は対象外）</param>
    private static void Unload(string keyword, bool isContains = true)
    {
        // The list is copied so that releases made inside the loop cannot disturb the enumeration.
        var temporary_loadedbanks = new List<string>(SoundManager.Instance.LoadedBanks);
        foreach (var loadedbank in temporary_loadedbanks)
        {
            //指定されたキーワードを含む/含まない参照は対象外
            if (loadedbank.Contains(keyword) != isContains) continue;

            //参照の開放
            UnloadBank(loadedbank);
        }
    }

    /// <summary>
    /// 参照開放の実働メソッド
    /// </summary>
    /// <param name="bankName">参照開放対象のSoundBank名</param>
    private static void UnloadBank(string bankName)
    {
        SoundManager.Instance.UnloadBank(bankName);
    }
    #endregion
}
