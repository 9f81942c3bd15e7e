#pragma warning disable 1591

/// <summary>
/// PlayerPref のキー指定用
/// </summary>
public enum PrefKey
{
    /// <summary>
    /// Values are implicit and follow declaration order, so inserting or reordering members
    /// renumbers every later key wherever its integer is used.
    /// </summary>
    PERSON_ID,
    UUID,
    LANGUAGE, // ゲームの表示言語
    CURRENT_AREA_ID, // マップ
    CURRENT_STAGE_ID,
    CURRENT_DIFFICULTY, // 難易度
    UNLOCKED_QUEST,
    FOCUSED_BORDER_GEO_TAG,

    LAST_LOGIN_BONUS_GET_TIME,
    CURRENT_PARTY_PAGE_ID, // パーティ
    LAST_SHOW_INFO_POPUP, // お知らせ表示済み判定用
    CURRENT_API_VERSION,

    // システム設定
    SETTINGS_SE_VOLUME, // すべてのボリュームはマスターボリュームに対する倍率で保存されている
    SETTINGS_BGM_VOLUME,
    SETTINGS_VOICE_VOLUME,
    SETTINGS_PUSH_OFFICIAL, // お知らせプッシュ受け取り設定

    // チャットカスタマイズ
    CHAT_CUSTOMIZE_CUSTOM_WORD,
    CHAT_CUSTOMIZE_FAVORITE_WORD,

    // データ連携状態
    DATALINK_ACTIVATE_STATUS, // PlayerPrefsの連携ステータス、デバイス毎に保存

    STONE_SHOP_CONFIRM_AGE, // 年齢確認完了済みかどうか

    // 以下、チュートリアル関連
    ACCOUNT_TUTORIAL_STATUS,
    DIALOG_TUTORIAL_FLAGS,
    TAP_TUTORIAL_FLAGS,

    QUEST_RESUME_COUNT, // クエストレジューム処理用の保存情報達
    QUEST_RESUME_DATA,
    QUEST_DEAD,
    QUEST_ASSIST,
    QUEST_GRAPHIC_SETTING,

    OFFER_COMMENT, // マッチング応答

    READ_FRIEND_REQUEST_ID,

    IS_SKIP_BOOT_SIGN_IN,

    RESOURCE_MANAGER_V1_MIGRATED,
}
