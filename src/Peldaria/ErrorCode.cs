namespace Peldaria
{
	/// <summary>
	/// エラーコード一覧
	/// </summary>
	public enum ErrorCode
	{
		/// <summary>
		/// Every value is explicit, so members may be reordered but no number may change. Codes are
		/// grouped by feature range: 1000s for account and auth, 2000s for stone, gacha, purchase
		/// and party, 3000s for characters, jobs, skills, quests and presents, 5000s for async,
		/// 6000s for guild, 8000s for friends, 9000s for data, 10000s for items and exchange,
		/// 11000s for accessories, 12000s for chat, 13000s for data link, and 14000s for
		/// RENNOTO_ID.
		/// </summary>
		SUCCESS = 0, // 成功
		WWW_ERROR = 999, // WWWの通信失敗やHTMLパースエラー HTTPステータスコード
		FORCE_UPDATE = 1001, // アップデートがある
		MAINTENANCE = 1002, // メンテナンス中
		RESOURCE_UPDATE = 1003, // アセットバンドルのダウンロードに失敗
		/// <summary>
		/// INVALID_ARGS and BAD_REQUEST carry the same note but different values, so handling one
		/// of them misses the other.
		/// </summary>
		INVALID_ARGS = 1004, // BadRequest
		INVALID_TOKEN = 1005, // 認証トークンのハッシュ値生成失敗、不正なuuid
		INVALID_AUTH_COUNT = 1006, // 認証カウンター が不正
		UN_AUTHORIZED = 1007, // Unauthorized
		BAD_REQUEST = 1008, // BadRequest
		PERSON_ID_NOT_FOUND = 1009, // 自分のpersonを見つけれない
		INVALID_SIGNATURE = 1010, // シグネチャによる認証に失敗
		INVALID_UUID = 1011, // 不正なUUID
		INVALID_PLATFORM = 1012, // 不正なプラットフォーム
		INVALID_COUNTRY_ID = 1013, // 不正なcountry_id
		/// <summary>
		/// 1014 and 1015 are not defined, so a cast from either gives an unnamed value.
		/// </summary>
		USER_BANNED = 1016, // バン、アクセスブロック
		NOT_CHANGE_PLAYERNAME = 1017, // 冒険者名の変更に失敗
		NG_WORD = 1018, // NGワードに含まれている
		OUTDATED_CLIENT_APP = 1019, // 旧バージョンによるAPI処理
		INVALID_PLAYERNAME_LENGTH = 1020, // 冒険者名の長さオーバーエラー
		SERVICE_OUT = 1021,

		INVALID_LINK_CODE = 1101, // リンクコードの認証に失敗
		USE_LINK_CODE_ON_SAME_DEVICES = 1102, // 同一端末でのリンクコード利用

		NO_CONTENT = 1204, // サーバーが適切な意味を伝えられない時に使われる
		INVALID_NAME = 1301, // 不正な名前

		DEVICE_ALREADY_EXISTED = 1901, // 同じデバイスが会った

		STONE_USE_ERROR = 2001,
		GACHA_INVALID_DURATION = 2002, // 無期限ガチャだけど有効期限が切れている
		GACHA_IS_NOT_BULK = 2003, // 回数を送っているのに Gacha テーブルのガチャが bulk_flgが0
		GACHA_LIMIT_REACHED = 2004, // ガチャ回数制限

		PURCHASE_VERIFY_ERROR = 2101,
		PURCHASE_INVALID_STATUS = 2102, // 決算のステータスがNG
		PURCHASE_INVALID_PRODUCT = 2103, // 存在しない product_id を送ってきた場合
		PURCHASE_RESPONSE_ERROR = 2104,
		PURCHASE_INVALID_STORE_ENDPOINT = 2105,
		PURCHASE_INVALID_IN_APP = 2106,

		ALREADY_PLAY_TUTORIAL_GACHA = 2701, // チュートリアルガチャプレイ済み
		NOT_ALLOWED_TUTORIAL_GACHA = 2702, // チュートリアルガチャプレイ実施権がない

		PARTY_NOT_FOUND = 2801,
		PARTY_ARGS_ILLEGAL = 2802, // 存在しないキャラクターやジョブを含むパ。

		MATERIAL_CHARACTER_MISMATCH = 3001,
		MATERIAL_ITEM_MISMATCH = 3002, // 消費しようとした強化素材がないとき
		MATERIAL_POWERUP_POINT_MISMATCH = 3003, // バックエンドとクライアントの計算結果が合わないとき
		INVALID_CHARACTER = 3004,
		CHARACTER_NOT_FOUND = 3005, // 手持ちキャラにいない

		INVALID_JOB_TARGET = 3011, // 不正なジョブターゲット
		JOB_LOCKED = 3012,
		MATERIAL_MEDAL_MISMATCH = 3013, // 強化に必要なメダルが足りない
		NOT_FOUND_BASE_JOB = 3014,
		NOT_FOUND_BASE_EXTERNAL_JOB_TREE = 3015,

		INVALID_ACCESSORY_TARGET = 3021,
		INVALID_ITEM_TARGET = 3022,
		INVALID_MEMORY_POS = 3023,
		/// <summary>
		/// 3024 is skipped between INVALID_MEMORY_POS and ACCESSORY_TYPE_MISMATCH.
		/// </summary>
		ACCESSORY_TYPE_MISMATCH = 3025, // アクセサリー強化時のタイプミスマッチ

		LUCK_IS_MAX = 3026,
		JOB_LEVEL_IS_MAX = 3027,
		JOB_INVALID_LEVEL_TARGET = 3028,
		NOT_ENOUGH_MAX_JOB = 3029,
		POSITION_SKILL_IS_FIXED = 3030, // 位置固定のスキルが選ばれた
		ILLEGAL_SKILL_TARGET = 3031, // 選択できないスキル対象が選ばれた
		SAME_AROUSAL_SKILL = 3032,

		QUEST_STAGE_IS_LOCKED = 3101, // クエストステージは未開放
		INVALID_QUEST_RESULT = 3102, // 無効なクエスト完了
		SCENARIO_LOCKED = 3103, // 未開放のシナリオ
		QUEST_NOT_STARTED = 3104, // 未開始のクエスト
		ILLEGAL_RESUME_DATA = 3105, // 無効な中断データ
		QUEST_NOT_FOUND = 3106, // quest_id に該当するマスターデータが存在しない
		STAMINA_NOT_ENOUGH = 3107, // スタミナが足りない
		STAMINA_IS_MAX = 3108,
		/// <summary>
		/// 3109 and 3112 are not defined in this run.
		/// </summary>
		QUEST_AREA_IS_LOCKED = 3110,
		AREA_CAPPED = 3111,
		MULTIPLAY_ONLY = 3113,
		SCENARIO_ONLY = 3114,
		NOT_SCENARIO_ONLY = 3115,
		ILLEGAL_BOOST_VALUE = 3116,
		REQUIRE_TICKET = 3117,
		/// <summary>
		/// 3131 to 3132 and 3151 to 3152 form separate sub-blocks after the 3110s.
		/// </summary>
		SPECIAL_EVENT_NOT_OPENED = 3131, // 開催されていないイベント
		SINGLE_ONLY_QUEST = 3132, // マルチプレイで遊べないステージ選択時
		MULTIQUEST_STARTED = 3151, // 既に開始しているクエストを開始時
		MULTIQUEST_ALREADY_ENDED = 3152, // 強制退出後に、ありのままの結果でクリアを送信

		MISSION_POINT_IS_NOT_ENOUGH = 3201, // ミッションポイントが足りない
		INVITATION_INVALID_CODE = 3301, // 招待コードは見つけられません
		INVITATION_EXPIRED_CODE = 3302, // 有効期限切れの招待コード
		INVITATION_PERSON_ID_NOT_FOUND = 3303,
		ALREADY_GET_PRESENT = 3401, // プレゼントをすでに受取った場合

		/// <summary>
		/// The async codes run from 5001 to 5007 with no gaps.
		/// </summary>
		ASYNC_ID_NOT_FOUND = 5001,
		ASYNC_MATCH_LOG_NOT_FOUND = 5002,
		ASYNC_STARTED = 5003, // 対戦中
		ASYNC_NOT_STARTED = 5004, // 対戦前
		ASYNC_REINFORCEMENT_PERSON_ID_NOT_FOUND = 5005,
		ASYNC_REINFORCEMENT_LOG_NOT_FOUND = 5006,
		ASYNC_FINISHED_REASON_NOT_FOUND = 5007, // 異常な理由による終了

		GUILD_MEMBER_IS_FULL = 6101, // ギルドへの参加依頼or招待を送った or わたしが管理者 でギルドメンバー上限に達した場合
		GUILD_OPERATION_PERMISSION_DENIED = 6102, // 権限なし
		GUILD_SYSTEM_IS_LOCKED = 6103, // ギルドシステムがプレイヤーレベル足りなくてロック中
		GUILD_NO_APPROVED = 6104,

		/// <summary>
		/// 8009 is skipped between NOT_FRIENDS and ALREADY_SENT_CP_TODAY.
		/// </summary>
		MY_FRIEND_LIST_FULL = 8001, // 自分の友達リストが上限
		TARGET_FRIEND_LIST_FULL = 8002, // 相手の友達リストが上限
		TARGET_FRIEND_REQUEST_LIST_FULL = 8003, // 相手の招待リストが上限
		SEND_FRIEND_REQUEST_LIST_FULL = 8004, // 自分の送った招待リストが上限
		ALREADY_FRIENDS = 8005, // 既にともだち
		FRIEND_REQUEST_ALREADY_SENT = 8006, // 既に招待を送っているユーザー
		INVALID_FRIEND_ID = 8007, // 存在しないfriend_person_id を送ってきた場合
		NOT_FRIENDS = 8008, // 友達ではない
		ALREADY_SENT_CP_TODAY = 8010, // 本日既にCPを送信済
		OVER_SENDING_CP_LIMIT = 8011, // 本日のCPの合計送信回数が上限に達した。

		BAD_COLUMN_TYPE = 9001, // INSERTの列の型が不正
		INVALID_MASTERDATA = 9002, // レスポンスを組み立てるために必要な参照するMasterDataの取得に失敗

		TOO_LARGE_SELL_ITEM_AMOUNT = 10001, // 売却アイテム数多すぎ
		TOO_FEW_SELL_ITEM_AMOUNT = 10002, // 売却アイテム数少なすぎ
		CAN_NOT_SELL_ITEM = 10003, // 売却できないアイテム
		ITEM_NOT_ENOUGH = 10004, // 交換アイテムが不足
		EXCHANGE_SHOP_IS_CLOSED = 10005, // 交換ショップ開催期間外
		INVALID_EXCHANGE_TARGET = 10006,
		EXCHANGE_LIMIT_REACHED = 10007, // 交換回数上限
		OTHER_EXCHANGE_REQUIRED = 10008, // 他の交換が必須な場合
		INVALID_GACHA_TICKET = 10009, // 有効ガチャチケット以外

		EMPTY_ACCESSORY_IDS = 11001,
		ACCESSORY_NOT_FOUND = 11002,
		CURRENTLY_EQUIP_ACCESSORY = 11003,
		ACCESSORY_IS_FULL = 11004,

		CHAT_ERROR = 12001, // チャットエラーサーバーログに詳細を記載
		CHAT_NO_CHANNEL_EXISTS = 12002, // チャットチャンネルがない
		CHAT_NO_WORLD_CHAT = 12003,
		CHAT_NOT_ENOUGH_WORLD_CHAT = 12004,
		CHAT_USER_IS_NOT_FOUND = 12005,
		CHAT_CREATED_USER = 12006,
		CHAT_IS_NOT_FRIEND = 12007, // チャットが友達どうしじゃ無い
		CHAT_IS_FRIEND = 12008, // チャットが友達どうしだった
		CHAT_MAINTENANCE = 12009, // チャットメンテナンス
		CHAT_TOO_MANY_USERS = 12010,

		DATA_LINK_ERROR = 13001, // 引き継ぎ全般エラー
		AUTH_INFO_NOT_FOUND = 13002, // 端末リストエラー
		DATA_LINK_INCONSISTENT = 13003, // 引き継ぎ不整合エラー
		DATA_LINK_INVALID_OPTION_SELECT = 13004, // 引き継ぎ不正オプション
		DATA_LINK_AlREADY_LINKED = 13005, // 端末引き継ぎ中

		/// <summary>
		/// This block starts at 14002, and 14001 has no member.
		/// </summary>
		RENNOTO_ID_INVALID_PARAMETER = 14002, // 不正なパラメータが指定された
		RENNOTO_ID_DATA_NOT_FOUND = 14003,
		RENNOTO_ID_DATA_ALREADY_EXIST = 14004,
		RENNOTO_ID_ASSOCIATED_OTHER_USER = 14005,

		RENNOTO_ID_REFRESH_TOKEN_IS_EXPIRED = 14101, // アクセストークン有効期限切れ
		RENNOTO_ID_INVALID_IN_GAME_USER_ID = 14102,
		RENNOTO_ID_UNKNOWN_STATUS = 14103,
		RENNOTO_ID_OTHER_ACCOUNT_LINKED = 14104, // RENNOTO IDが既に連携されている場合のエラー

		/// <summary>
		/// 14500 and 14999 stand apart from the 14002 to 14005 and 14101 to 14104 runs.
		/// </summary>
		RENNOTO_ID_SERVER_ERROR = 14500,

		RENNOTO_ID_UNKNOWN_ERROR = 14999,

	}

}
