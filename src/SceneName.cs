
/// <summary>
/// シーン名
/// </summary>
public static class SceneName
{
    /// <summary>
    /// Every entry is static readonly rather than const, so other assemblies read the string from
    /// this class at run time instead of embedding a copy when they are compiled. Changing a value
    /// here therefore reaches them without rebuilding them.
    /// </summary>
    public static readonly string Sample1 = "SampleScene1";

    public static readonly string Sample2 = "SampleScene2";

    /// <summary>
    /// Within this class the simple name Debug means this field, so any logging code placed here
    /// would have to write UnityEngine.Debug in full.
    /// </summary>
    public static readonly string Debug = "DebugScene";

    /// <summary>
    /// The entries are plain strings with no checks, so nothing here ensures that two entries
    /// differ or that a scene with that name exists. A typo only shows up where the string is used.
    /// </summary>
    public static readonly string DebugCreateNewUser = "DebugCreateNewUserScene";

    public static readonly string Intro = "IntroScene";

    public static readonly string Title = "TitleScene";

    public static readonly string Home = "HomeScene";

    public static readonly string QuestMap = "QuestMapScene";

    public static readonly string WorldMap = "WorldMapScene";

    public static readonly string SpecialQuestMap = "SpecialQuestMapScene";

    public static readonly string QuestDepartureSolo = "QuestDepartureSoloScene";

    public static readonly string QuestDepartureMulti = "QuestDepartureMultiScene";

    public static readonly string QuestMulti = "QuestMultiScene";

    public static readonly string QuestMultiRoom = "QuestMultiRoomScene";

    public static readonly string QuestMultiLobby = "QuestMultiLobbyScene";

    public static readonly string GachaSelect = "GachaSelectScene";

    public static readonly string CharacterGacha = "CharacterGachaScene";

    public static readonly string CharacterGachaSingleEffect = "CharacterGachaSingleEffectScene";

    public static readonly string CharacterGachaMultipleEffect = "CharacterGachaMultipleEffectScene";

    public static readonly string AccessoryGacha = "AccessoryGachaScene";

    public static readonly string AccessoryGachaSingleEffect = "AccessoryGachaSingleEffectScene";

    public static readonly string AccessoryGachaMultipleEffect = "AccessoryGachaMultipleEffectScene";

    public static readonly string SpecialCharacterGacha = "SpecialCharacterGachaScene";

    public static readonly string Party = "PartyScene";

    public static readonly string Friend = "FriendScene";

    public static readonly string Scenario = "ScenarioScene";

    /// <summary>
    /// Unlike the other entries, this value has no Scene suffix.
    /// SoundBankManager.CheckStackBgmBanks compares SceneManager.CurrentSceneName with it using
    /// ordinal string equality and returns early when they match. That skips BGM bank trimming, so
    /// the text must match the reported name exactly, case included.
    /// </summary>
    public static readonly string Quest = "Quest";

    public static readonly string MissionBingo = "MissionBingoScene";

    public static readonly string MissionReward = "MissionRewardScene";

    public static readonly string MissionDetail = "MissionDetailScene";

    public static readonly string PresentBox = "PresentBoxScene";

    public static readonly string ItemBox = "ItemBoxScene";

    public static readonly string AccessoryBox = "AccessoryBoxScene";

    public static readonly string Hud = "HudScene";

    public static readonly string DebugWebView = "DebugWebViewScene";
    
    public static readonly string Profile = "ProfileScene";

    public static readonly string JobTree = "JobTreeScene";

    public static readonly string EvolutionEffect = "EvolutionEffectScene";

    public static readonly string SpecialEvolutionEffect = "SpecialEvolutionEffectScene";

    public static readonly string Powerup = "PowerupScene";

    public static readonly string QuestResult = "QuestResultScene";

    public static readonly string Settings = "SettingsScene";

    public static readonly string Shop = "ShopScene";

    public static readonly string Menu = "MenuScene";

    public static readonly string AccessoryComposition = "AccessoryCompositionScene";

    public static readonly string AccessoryCompositionSelect = "AccessoryCompositionSelectScene";

    public static readonly string FriendList = "FriendListScene";

    public static readonly string FacebookList = "FacebookListScene";

    public static readonly string FriendRequest = "FriendRequestScene";

    public static readonly string FriendSearchResult = "FriendSearchResultScene";

    public static readonly string CharacterDetail = "CharacterDetailScene";

    public static readonly string AccessoryEquip = "AccessoryEquipScene";

    public static readonly string PartyEdit = "PartyEditScene";

    public static readonly string MasterBonus = "MasterBonusScene";

    public static readonly string Maintenance = "MaintenanceScene";

    public static readonly string Refund = "RefundScene";

    public static readonly string Download = "DownloadScene";

    public static readonly string JobChange = "JobChangeScene";

    public static readonly string CharacterList = "CharacterListScene";

    public static readonly string TutorialScenario = "TutorialScenarioScene";

    public static readonly string ExchangeShop = "ExchangeShopScene";

    public static readonly string QuestClearLimit = "QuestClearLimitScene";

    public static readonly string ScenarioArchive = "ScenarioArchiveScene";

    public static readonly string ChatCustomize = "ChatCustomizeScene";
}
