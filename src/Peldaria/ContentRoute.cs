namespace Peldaria
{
	/// <summary>
	/// Explicit values run from 0 to 47 with no gaps, and none = 0 is also what an unset route
	/// reads as.
	/// </summary>
	public enum ContentRoute {
		none = 0,
		login_bonus = 1, // ログインボーナス
		quest_drop = 2, // クエストドロップ
		shop = 3, // ショップ
		present = 4, // プレゼントボックス
		stone_to_exp = 5, // ストーンからEXP
		raid_result = 6, // レイドリザルト
		compensate = 7, // 課金差異
		mission_bonus = 8, // ミッション報酬
		character_duplicate = 9, // 重複キャラ
		cms = 10, // CMS
		gacha = 11, // ガチャ
		character_powerup = 12, // 強化
		accessory_create = 13, // アクセ作成
		job_duplicated = 14, // 職業の重複ボーナス
		bingo_bonus = 15, // ビンゴボーナス
		total_login_bonus = 16, // トータルログインボーナス
		accessory_composition = 17, // アクセ合成
		accessory_sell = 18, // アクセ売却
		accessory_composition_delete = 19, // アクセ合成削除
		stamina_full_recovery = 20, // スタミナ回復
		item_sell = 21, // アイテム売却
		job_unlock = 22, // 職業の解放
		open_memory = 23, // 記憶の開放
		job_master_bonus = 24, // 職マスボーナス
		person_level_up_bonus = 25, // 冒険者レベルアップボーナス
		quest_mission = 26, // クエストミッション
		quest_mission_complete = 27, // クエストミッションコンプリートボーナス
		multiplay_first_encount = 28, // マルチプレイ 初エンカウント
		link_sns_account = 29, // sns連携
		serial_campaign = 30, // シリアルコードのキャンペーン
		debug = 31, // デバッグ機能
		quest_continue = 32, // コンテ
		account_isolated = 33, // 引き継ぎコードの発行による移行
		purchase_money = 34, // クリスタル購入
		character_evolve = 35, // 覚醒
		initial_stone = 36, // 序盤の大盤振舞
		invitation = 37, // 招待
		initial_job = 38, // 初期職選択
		quest_area_first_clear = 39, // エリアクリア
		quest_area_mission_complete = 40, // エリア単位ミッションコンプリート
		item_exchange = 41, // 交換ショップ
		external_job_tree = 42, // 交換職
		pre_register_present = 43, // 先行登録者プレゼント
		stage_random_drop = 44, // ステージ単位のランダムドロップ
		quest_stage_first_clear = 45,
		quest_boost = 46,
		/// <summary>
		/// The trailing comma lets a member be appended after 47 without editing this line.
		/// </summary>
		trigger_present = 47,
	}
}
