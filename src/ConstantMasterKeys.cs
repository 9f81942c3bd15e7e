/// <summary>
/// Keys of the constant master (constant_m.constant_key) that the game reads through ConstantManager.
/// </summary>
public static class ConstantMasterKeys
{
	public const string AccessoryMaxAmount = "accessory_max_amount";
	public const string AlmightyPanelRateInManaBurst = "almighty_panel_rate_in_mana_burst";
	public const string AlmightyPanelRateInNormal = "almighty_panel_rate_in_normal";
	public const string AttackChainRate = "attack_chain_rate";
	public const string AttackChainRateMin = "attack_chain_rate_min";
	public const string AttackTotalManaRate = "attack_total_mana_rate";
	public const string AttackTotalManaRateMin = "attack_total_mana_rate_min";
	public const string AutoAttackOperationMax = "auto_attack_operation_max";
	public const string AutoAttackOperationRate = "auto_attack_operation_rate";
	public const string AutoRecoveryJudgeRange = "auto_recovery_judge_range";
	public const string AutoRecoveryRateMax = "auto_recovery_rate_max";
	public const string AutoRecoveryRateMin = "auto_recovery_rate_min";
	public const string BasePanelCountMax = "base_panel_count_max";
	public const string BasePanelCountMin = "base_panel_count_min";
	/// <summary>Loading master ids of the tips shown before and during the tutorial download, one key each.</summary>
	public static readonly string[] BeforeTutorialTipsIds = { "before_tutorial_tips_id1", "before_tutorial_tips_id2", "before_tutorial_tips_id3" };
	public const string BingoCleardMissionDisplayLimit = "bingo_cleard_mission_display_limit";
	public const string BurnDamageRate = "burn_damage_rate";
	public const string ChainAddTimeBasePanelCountMax = "chain_add_time_base_panel_count_max";
	public const string ChainAddTimeBasePanelCountMin = "chain_add_time_base_panel_count_min";
	public const string ChainAddTimeMax = "chain_add_time_max";
	public const string ChainAddTimeMaxByTwoColors = "chain_add_time_max_by_two_colors";
	public const string ChainAddTimeMin = "chain_add_time_min";
	public const string ChainAddTimeMinByTwoColors = "chain_add_time_min_by_two_colors";
	public const string ChainChargeManaBurst = "chain_charge_mana_burst";
	public const string ChainChargeManaBurstMin = "chain_charge_mana_burst_min";
	public const string ContinueStoneCount = "continue_stone_count";
	public const string DarkDamageRate = "dark_damage_rate";
	public const string EnemyDurableRate = "enemy_durable_rate";
	public const string EnemyNeutralRate = "enemy_neutral_rate";
	public const string EnemyWeakRate = "enemy_weak_rate";
	public const string FreezePauseTime = "freeze_pause_time";
	public const string HealPanelRate = "heal_panel_rate";
	public const string LifePanelRateInNormal = "life_panel_rate_in_normal";
	public const string MainCharacterIdKey = "main_character_id";
	public const string ManaBurstPopAlmightyPanelCount = "mana_burst_pop_almighty_panel_count";
	public const string ManaburstAttackRate = "manaburst_attack_rate";
	public const string MultiChatToManaburstValue = "multi_chat_to_manaburst_value";
	public const string MultiOwnerTimeUp = "multi_owner_time_up";
	public const string MultiRoomCountDownTime = "multi_room_count_down_time";
	public const string MultiRoomNextWorldChatSendableSec = "multi_room_next_world_chat_sendable_sec";
	public const string OperationPauseTimeMax = "operation_pause_time_max";
	public const string OperationPauseTimeMin = "operation_pause_time_min";
	public const string OperationPauseTimeSub = "operation_pause_time_sub";
	public const string OperationTimeInManaburst = "operation_time_in_manaburst";
	public const string OperationTimeInNormal = "operation_time_in_normal";
	public const string PlayerLevelUpBonusAmount = "player_level_up_bonus_amount";
	public const string PoisonValidTurn = "poison_valid_turn";
	public const string PosionDamageRateEN = "posion_damage_rate_en";
	public const string PosionDamageRatePC = "posion_damage_rate_pc";
	public const string QuestFirstEncountBonusStoneCount = "quest_first_encount_bonus_stone_count";
	public const string QuestMapBannerMoveStartedTime = "quest_map_banner_move_started_time";
	public const string QuestMapBannerMoveTime = "quest_map_banner_move_time";
	public const string QuestResumeCountConstantKey = "quest_resume_count";
	public const string ScoreClearTurnBase = "score_clear_turn_base";
	public const string ScoreContinueBase = "score_continue_base";
	public const string ScoreMaxChain = "score_max_chain";
	public const string ScoreMaxMana = "score_max_mana";
	public const string ScoreSubClearTurn = "score_sub_clear_turn";
	public const string ScoreSubContinue = "score_sub_continue";
	public const string StaminaRegenarateDuration = "stamina_regenarate_duration";
	public const string StaminaRegenerableMax = "stamina_regenerable_max";
	public const string StaminaRegenerationByStone = "stamina_regeneration_by_stone";
	public const string StaminaRegenerationCost = "stamina_regeneration_cost";
}
