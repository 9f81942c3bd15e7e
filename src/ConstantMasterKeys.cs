/// <summary>
/// Keys of the constant master (constant_m.constant_key) that the game reads through ConstantManager;
/// each key is the member's own name.
/// </summary>
public static class ConstantMasterKeys
{
	/// <summary>
	/// Each value is the constant_key string itself, so it has to match the master's row exactly,
	/// letter for letter and in the same case. A member can be renamed safely only if its value is
	/// left unchanged. All of these are const, so their values are compiled into the code that uses
	/// them.
	/// </summary>
	public const string AccessoryMaxAmount = "AccessoryMaxAmount";
	public const string AlmightyPanelRateInManaBurst = "AlmightyPanelRateInManaBurst";
	public const string AlmightyPanelRateInNormal = "AlmightyPanelRateInNormal";
	/// <summary>
	/// A key and its Min partner are separate rows. Nothing here links them, checks their order, or
	/// reads one when the other is asked for.
	/// </summary>
	public const string AttackChainRate = "AttackChainRate";
	public const string AttackChainRateMin = "AttackChainRateMin";
	public const string AttackTotalManaRate = "AttackTotalManaRate";
	public const string AttackTotalManaRateMin = "AttackTotalManaRateMin";
	public const string AutoAttackOperationMax = "AutoAttackOperationMax";
	public const string AutoAttackOperationRate = "AutoAttackOperationRate";
	public const string AutoRecoveryJudgeRange = "AutoRecoveryJudgeRange";
	public const string AutoRecoveryRateMax = "AutoRecoveryRateMax";
	public const string AutoRecoveryRateMin = "AutoRecoveryRateMin";
	/// <summary>
	/// BasePanelCountMax and BasePanelCountMin are read independently. Any rule such as Min not
	/// exceeding Max is not enforced in this class.
	/// </summary>
	public const string BasePanelCountMax = "BasePanelCountMax";
	public const string BasePanelCountMin = "BasePanelCountMin";
	/// <summary>Keys whose values are the loading master ids of the tips shown before the tutorial download.</summary>
	public static readonly string[] BeforeTutorialTipsIds = { "BeforeTutorialTipsIds1", "BeforeTutorialTipsIds2", "BeforeTutorialTipsIds3" };
	/// <summary>
	/// Members after BeforeTutorialTipsIds go on in ordinal order of their names, the same order as
	/// the members above it.
	/// </summary>
	public const string BingoCleardMissionDisplayLimit = "BingoCleardMissionDisplayLimit";
	public const string BurnDamageRate = "BurnDamageRate";
	public const string ChainAddTimeBasePanelCountMax = "ChainAddTimeBasePanelCountMax";
	public const string ChainAddTimeBasePanelCountMin = "ChainAddTimeBasePanelCountMin";
	/// <summary>
	/// The four ChainAddTime limits are four distinct keys. The ByTwoColors pair is not derived
	/// from the plain pair.
	/// </summary>
	public const string ChainAddTimeMax = "ChainAddTimeMax";
	public const string ChainAddTimeMaxByTwoColors = "ChainAddTimeMaxByTwoColors";
	public const string ChainAddTimeMin = "ChainAddTimeMin";
	public const string ChainAddTimeMinByTwoColors = "ChainAddTimeMinByTwoColors";
	public const string ChainChargeManaBurst = "ChainChargeManaBurst";
	public const string ChainChargeManaBurstMin = "ChainChargeManaBurstMin";
	public const string ContinueStoneCount = "ContinueStoneCount";
	public const string DarkDamageRate = "DarkDamageRate";
	public const string EnemyDurableRate = "EnemyDurableRate";
	public const string EnemyNeutralRate = "EnemyNeutralRate";
	public const string EnemyWeakRate = "EnemyWeakRate";
	public const string FreezePauseTime = "FreezePauseTime";
	public const string HealPanelRate = "HealPanelRate";
	public const string LifePanelRateInNormal = "LifePanelRateInNormal";
	/// <summary>
	/// The value includes the trailing word Key, because it is the full constant_key string.
	/// </summary>
	public const string MainCharacterIdKey = "MainCharacterIdKey";
	/// <summary>
	/// ManaBurst here and Manaburst on the next line are different strings. They differ only in the
	/// case of one letter, so each must be used exactly as written.
	/// </summary>
	public const string ManaBurstPopAlmightyPanelCount = "ManaBurstPopAlmightyPanelCount";
	public const string ManaburstAttackRate = "ManaburstAttackRate";
	public const string MultiChatToManaburstValue = "MultiChatToManaburstValue";
	public const string MultiOwnerTimeUp = "MultiOwnerTimeUp";
	public const string MultiRoomCountDownTime = "MultiRoomCountDownTime";
	public const string MultiRoomNextWorldChatSendableSec = "MultiRoomNextWorldChatSendableSec";
	public const string OperationPauseTimeMax = "OperationPauseTimeMax";
	public const string OperationPauseTimeMin = "OperationPauseTimeMin";
	public const string OperationPauseTimeSub = "OperationPauseTimeSub";
	public const string OperationTimeInManaburst = "OperationTimeInManaburst";
	public const string OperationTimeInNormal = "OperationTimeInNormal";
	public const string PlayerLevelUpBonusAmount = "PlayerLevelUpBonusAmount";
	public const string PoisonValidTurn = "PoisonValidTurn";
	/// <summary>
	/// The EN and PC suffixes make two separate keys. Neither value is derived from the other.
	/// </summary>
	public const string PosionDamageRateEN = "PosionDamageRateEN";
	public const string PosionDamageRatePC = "PosionDamageRatePC";
	public const string QuestFirstEncountBonusStoneCount = "QuestFirstEncountBonusStoneCount";
	public const string QuestMapBannerMoveStartedTime = "QuestMapBannerMoveStartedTime";
	public const string QuestMapBannerMoveTime = "QuestMapBannerMoveTime";
	public const string QuestResumeCountConstantKey = "QuestResumeCountConstantKey";
	public const string ScoreClearTurnBase = "ScoreClearTurnBase";
	public const string ScoreContinueBase = "ScoreContinueBase";
	public const string ScoreMaxChain = "ScoreMaxChain";
	public const string ScoreMaxMana = "ScoreMaxMana";
	public const string ScoreSubClearTurn = "ScoreSubClearTurn";
	public const string ScoreSubContinue = "ScoreSubContinue";
	/// <summary>
	/// Values are stored exactly as written, misspelled or not. Correcting the spelling of a value
	/// would change which row is read.
	/// </summary>
	public const string StaminaRegenarateDuration = "StaminaRegenarateDuration";
	public const string StaminaRegenerableMax = "StaminaRegenerableMax";
	public const string StaminaRegenerationByStone = "StaminaRegenerationByStone";
	public const string StaminaRegenerationCost = "StaminaRegenerationCost";
}
