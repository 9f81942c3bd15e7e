/*
 * Keeps every scene transition in one static class: scene loads, additive HUD and modal loads, and
 * the caches they reuse. Each GotoScene variant looks the target name up in sceneAdvanceMethods,
 * hands FadeManager a load action that returns the pending AsyncOperations, and then calls the
 * target controller's static load event with the caller's args. Scenes registered in stockScenes
 * are reused instead of loaded: they get an OnReloadScene message, and their HUD is refreshed.
 * Modal scenes are tracked on a stack of ModalStatus entries that record which scene controllers
 * were underneath, so closing a modal can reactivate them and restore the header and footer state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// シーン管理クラス
/// </summary>
public static class SceneManager
{

#region delegates

    // scenea advance delegate methods
    private static Action<BaseSceneController.BaseParams> profileSceneAdvanceMethod = (args) => ProfileSceneController.SceneLoadEvent(args);
    /// <summary>
    /// Each delegate wraps one scene controller's static load entry point so the dictionary below
    /// can call it through a single signature. C# runs static field initializers in text order, so
    /// these fields must stay above sceneAdvanceMethods; otherwise the dictionary would capture
    /// null values.
    /// </summary>
    private static Action<BaseSceneController.BaseParams> jobtreeSceneAdvanceMethod = (args) => JobTreeSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> evolutionEffectSceneAdvanceMethod = (args) => EvolutionEffectSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> specialEvolutionEffectSceneAdvanceMethod = (args) => SpecialEvolutionEffectSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> powerupSceneAdvanceMethod = (args) => PowerupSceneController.SceneLoadEvent(args);
    /// <summary>
    /// Like several entries below, this one ignores args, so parameters passed to GotoScene for
    /// this scene never reach its controller.
    /// </summary>
    private static Action<BaseSceneController.BaseParams> settingsSceneAdvanceMethod = (args) => SettingsSceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> questSceneAdvanceMethod = (args) => QuestSceneCtrl.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> questMapSceneAdvanceMethod = (args) => QuestMapSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> worldMapSceneAdvanceMethod = (args) => WorldMapSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> questDepartureSoloSceneAdvanceMethod = (args) => QuestDepartureSoloSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> questDepartureMultiSceneAdvanceMethod = (args) => QuestDepartureMultiSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> questMultiSceneAdvanceMethod = (args) => QuestMultiSceneCtrl.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> questMultiRoomSceneAdvanceMethod = (args) => QuestMultiRoomSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> questMultiLobbySceneAdvanceMethod = (args) => QuestMultiLobbySceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> specialQuestMapSceneAdvanceMethod = (args) => SpecialQuestMapSceneController.LoadSceneEvent(args);
    private static Action<BaseSceneController.BaseParams> scenarioSceneAdvanceMethod = (args) => ScenarioSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> shopSceneAdvanceMethod = (args) => ShopSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> characterDetailSceneAdvanceMethod = (args) => CharacterDetailSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> missionBingoSceneAdvanceMethod = (args) => MissionBingoSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> missionRewardSceneAdvanceMethod = (args) => MissionRewardSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> missionDetailSceneAdvanceMethod = (args) => MissionDetailSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> friendSceneAdvanceMethod = (args) => FriendSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> friendSearchResultSceneAdvanceMethod = (args) => FriendSearchResultSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> friendListSceneAdvanceMethod = (args) => FriendListSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> friendRequestSceneAdvanceMethod = (args) => FriendRequestSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> facebookSceneAdvanceMethod = (args) => FacebookListSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> accessoryCompositionListSceneAdvanceMethod = (args) => AccessoryCompositionSelectSceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> accessoryEquipSceneAdvanceMethod = (args) => AccessoryEquipSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> presentBoxSceneAdvanceMethod = (args) => PresentBoxSceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> partySceneAdvanceMethod = (args) => PartySceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> partyEditSceneAdvanceMethod = (args) => PartyEditSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> gachaSceneAdvanceMethod = (args) => CharacterGachaSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> gachaSingleSceneAdvanceMethod = (args) => CharacterGachaSingleEffectSceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> gachaMultiSceneAdvanceMethod = (args) => CharacterGachaMultipleEffectSceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> masterBonusSceneAdvanceMethod = (args) => MasterBonusSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> questResultSceneAdvanceMethod = (args) => QuestResultSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> maintenanceSceneAdvanceMethod = (args) => MaintenanceSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> downloadSceneAdvanceMethod = (args) => DownloadSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> accessoryGachaSceneAdvanceMethod = (args) => AccessoryGachaSceneController.SceneLoadEvent(args);
    /// <summary>
    /// The single and multiple accessory effect keys map to the same controller call with the same
    /// args, so the key alone makes no difference to what this call receives.
    /// </summary>
    private static Action<BaseSceneController.BaseParams> accessoryGachaSingleEffectSceneAdvanceMethod = (args) => AccessoryGachaEffectSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> accessoryGachaMultipleEffectSceneAdvanceMethod = (args) => AccessoryGachaEffectSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> jobChangeSceneAdvanceMethod = (args) => JobChangeSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> characterListSceneAdvanceMethod = (args) => CharacterListSceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> homeSceneAdvanceMethod = (args) => HomeSceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> exchangeShopSceneAdvanceMethod = (args) => ExchangeShopSceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> titleSceneAdvanceMethod = (args) => TitleSceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> scenarioArchiveSceneAdvanceMethod = (args) => ScenarioArchiveSceneController.SceneLoadEvent();
    private static Action<BaseSceneController.BaseParams> gachaSelectSceneAdvanceMethod = (args) => GachaSelectSceneController.SceneLoadEvent(args);
    private static Action<BaseSceneController.BaseParams> specialGachaSelectSceneAdvanceMethod = (args) => SpecialCharacterGachaSceneController.SceneLoadEvent(args);
    #endregion

#region Protected properties
    // Modals
    private class ModalStatus
    {
        /// <summary>
        /// ゲームデータを引き継ぎする為の引数を含んだクラス
        /// </summary>
        /// <param name="modalScene"></param>
        /// <param name="beforeScenes"></param>
        public ModalStatus(ModalSceneController modalScene, List<BaseSceneController> beforeScenes)
        {
            // The header and footer flags start false and change only when ShowMenuSet runs while
            // this entry is on top of the stack.
            ModalScene   = modalScene;
            BeforeScenes = beforeScenes;
            IsShowHeader = false;
            IsShowFooter = false;
        }
        public ModalSceneController ModalScene { get; private set; }
        /// <summary>
        /// Holds the list built by RegisterModalScene: the scene controllers that were active when
        /// the modal registered. Closing the modal reactivates them.
        /// </summary>
        public List<BaseSceneController> BeforeScenes { get; private set; }
        public bool IsShowHeader { get; set; }
        public bool IsShowFooter { get; set; }
    }
    #endregion
    #region Protected variables

    /// <summary>
    /// Maps a scene name to its root GameObject, filled through RegisterScene. LoadScene and
    /// AddLoadScene consult it to reuse a live scene instead of loading it again. The HUD helpers
    /// use it to find the HUD controller; without a Hud entry they do nothing.
    /// </summary>
    private static Dictionary<string, UnityEngine.GameObject> stockScenes = new Dictionary<string, UnityEngine.GameObject>();
    /// <summary>
    /// The top entry is the most recently registered modal. LoadScene clears the whole stack, so
    /// any full scene change discards modal bookkeeping without destroying anything.
    /// </summary>
    private static Stack<ModalStatus> modalSceneStack = new Stack<ModalStatus>();
    /// <summary>
    /// Stays empty until LoadScene loads a scene that is not stocked. GoBackTitle treats empty as
    /// "no scene loaded yet".
    /// </summary>
    private static string currentSceneName = string.Empty;
    /// <summary>
    /// Scene names found here use the Custom fade, and their controller's load event runs after the
    /// load action is handed over. Names not found use a fade chosen by the caller and no event. A
    /// duplicate key in this initializer would make the class's static initialization throw,
    /// because collection initializers call Add.
    /// </summary>
    private static Dictionary<string, Action<BaseSceneController.BaseParams>> sceneAdvanceMethods = new Dictionary<string, Action<BaseSceneController.BaseParams>>() { {SceneName.Profile                   , profileSceneAdvanceMethod},
                                                                                                                        {SceneName.JobTree                    , jobtreeSceneAdvanceMethod},
                                                                                                                        {SceneName.EvolutionEffect            , evolutionEffectSceneAdvanceMethod},
                                                                                                                        {SceneName.SpecialEvolutionEffect     , specialEvolutionEffectSceneAdvanceMethod},
                                                                                                                        {SceneName.Powerup                    , powerupSceneAdvanceMethod},
                                                                                                                        {SceneName.Settings                   , settingsSceneAdvanceMethod},
                                                                                                                        {SceneName.Quest                      , questSceneAdvanceMethod},
                                                                                                                        {SceneName.QuestMap                   , questMapSceneAdvanceMethod},
                                                                                                                        {SceneName.WorldMap                   , worldMapSceneAdvanceMethod},
                                                                                                                        {SceneName.QuestDepartureSolo         , questDepartureSoloSceneAdvanceMethod},
                                                                                                                        {SceneName.QuestDepartureMulti        , questDepartureMultiSceneAdvanceMethod},
                                                                                                                        {SceneName.QuestMulti                 , questMultiSceneAdvanceMethod},
                                                                                                                        {SceneName.QuestMultiRoom             , questMultiRoomSceneAdvanceMethod},
                                                                                                                        {SceneName.QuestMultiLobby            , questMultiLobbySceneAdvanceMethod},
                                                                                                                        {SceneName.SpecialQuestMap            , specialQuestMapSceneAdvanceMethod},
                                                                                                                        {SceneName.Scenario                   , scenarioSceneAdvanceMethod},
                                                                                                                        {SceneName.Shop                       , shopSceneAdvanceMethod},
                                                                                                                        {SceneName.CharacterDetail            , characterDetailSceneAdvanceMethod},
                                                                                                                        {SceneName.MissionBingo               , missionBingoSceneAdvanceMethod},
                                                                                                                        {SceneName.MissionReward              , missionRewardSceneAdvanceMethod},
                                                                                                                        {SceneName.MissionDetail              , missionDetailSceneAdvanceMethod},
                                                                                                                        {SceneName.Friend                     , friendSceneAdvanceMethod},
                                                                                                                        {SceneName.FriendSearchResult         , friendSearchResultSceneAdvanceMethod},
                                                                                                                        {SceneName.FriendList                 , friendListSceneAdvanceMethod},
                                                                                                                        {SceneName.FriendRequest              , friendRequestSceneAdvanceMethod},
                                                                                                                        {SceneName.FacebookList               , facebookSceneAdvanceMethod},
                                                                                                                        {SceneName.AccessoryCompositionSelect , accessoryCompositionListSceneAdvanceMethod},
                                                                                                                        {SceneName.AccessoryEquip             , accessoryEquipSceneAdvanceMethod},
                                                                                                                        {SceneName.PresentBox                 , presentBoxSceneAdvanceMethod},
                                                                                                                        {SceneName.Party                      , partySceneAdvanceMethod},
                                                                                                                        {SceneName.PartyEdit                  , partyEditSceneAdvanceMethod},
                                                                                                                        {SceneName.CharacterGacha             , gachaSceneAdvanceMethod},
                                                                                                                        {SceneName.CharacterGachaSingleEffect , gachaSingleSceneAdvanceMethod},
                                                                                                                        {SceneName.CharacterGachaMultipleEffect , gachaMultiSceneAdvanceMethod},
                                                                                                                        {SceneName.MasterBonus                , masterBonusSceneAdvanceMethod},
                                                                                                                        {SceneName.QuestResult                , questResultSceneAdvanceMethod},
                                                                                                                        {SceneName.Maintenance                , maintenanceSceneAdvanceMethod},
                                                                                                                        {SceneName.Download                   , downloadSceneAdvanceMethod},
                                                                                                                        {SceneName.AccessoryGacha             , accessoryGachaSceneAdvanceMethod},
                                                                                                                        {SceneName.AccessoryGachaSingleEffect , accessoryGachaSingleEffectSceneAdvanceMethod},
                                                                                                                        {SceneName.AccessoryGachaMultipleEffect , accessoryGachaMultipleEffectSceneAdvanceMethod},
                                                                                                                        {SceneName.JobChange                  , jobChangeSceneAdvanceMethod},
                                                                                                                        {SceneName.CharacterList              , characterListSceneAdvanceMethod},
                                                                                                                        {SceneName.Home                       , homeSceneAdvanceMethod},
                                                                                                                        {SceneName.ExchangeShop               , exchangeShopSceneAdvanceMethod},
                                                                                                                        {SceneName.Title                      , titleSceneAdvanceMethod},
                                                                                                                        {SceneName.ScenarioArchive            , scenarioArchiveSceneAdvanceMethod},
                                                                                                                        {SceneName.GachaSelect                , gachaSelectSceneAdvanceMethod},
                                                                                                                        {SceneName.SpecialCharacterGacha      , specialGachaSelectSceneAdvanceMethod}
                                                                                                                     };
    #endregion


#region methods

    /// <summary>
    /// 現在表示しているシーン名
    /// </summary>
    public static string CurrentSceneName
    {
        // This is the name of the last scene actually loaded by LoadScene. Reloading a stocked
        // scene or an additive load does not change it.
        get{ return currentSceneName; }
    }

    /// <summary>
    /// ヘッダー表示フラグ
    /// </summary>
    public static bool IsShowHeader { get; private set; }

    /// <summary>
    /// フッター表示フラグ
    /// </summary>
    public static bool IsShowFooter { get; private set; }

    /// <summary>
    /// ロード準備フラグ
    /// </summary>
    public static bool IsReadyLoad
    {
        // No local state: both ready flags live on the FadeManager singleton, so setting them here
        // affects whatever load FadeManager is currently running.
        get { return FadeManager.Instance.IsReadyLoad; }
        set { FadeManager.Instance.IsReadyLoad = value; }
    }

    /// <summary>
    /// フェードイン準備フラグ
    /// </summary>
    public static bool IsReadyFadeIn
    {
        get { return FadeManager.Instance.IsReadyFadeIn; }
        set { FadeManager.Instance.IsReadyFadeIn = value; }
    }

    /// <summary>
    /// シーンを遷移
    /// </summary>
    /// <param name="nextSceneName">次のシーン名</param>
    /// <param name="args">パラメータ</param>
    /// <param name="destroyStocks">ストックされているシーンを破棄するかどうか</param>
    public static void GotoScene(string nextSceneName, BaseSceneController.BaseParams args = null, bool destroyStocks = false)
    {
        // Registered scenes switch to the Custom fade and get their load event. Any other name
        // keeps the Base fade and is only loaded, for example a plain scene name with no entry.
        FadeManager.FadeType fadeType = FadeManager.FadeType.Base;
        Action<BaseSceneController.BaseParams> advanceMethod = null;
        if (sceneAdvanceMethods.ContainsKey(nextSceneName))
        {
            advanceMethod = sceneAdvanceMethods[nextSceneName];
            fadeType = FadeManager.FadeType.Custom;
        }

        // The load action returns the AsyncOperation list. The synchronous LoadScene yields a null
        // entry, and false is passed here, while the async variants pass true.
        FadeManager.Instance.Load(() =>
        {
            // Stocked scenes are destroyed inside the action, so they survive until FadeManager
            // runs it, not when GotoScene is called.
            if (destroyStocks) DestroystockScenes();
            var asyncs = new List<AsyncOperation>() { LoadScene(nextSceneName) };
            return asyncs;
        }, fadeType, false);

        // The controller's load event runs right after Load returns, with the same args, whether
        // or not FadeManager has executed the load action yet.
        if (advanceMethod != null) advanceMethod(args);
    }

    /// <summary>
    /// シーンを非同期で読み込み、指定したStateに遷移する
    /// </summary>
    /// <param name="nextSceneName"></param>
    /// <param name="args"></param>
    /// <param name="destroyStocks"></param>
    public static void GotoSceneAsync(string nextSceneName, BaseSceneController.BaseParams args = null, bool destroyStocks = false)
    {
        FadeManager.FadeType fadeType = FadeManager.FadeType.Base;
        Action<BaseSceneController.BaseParams> advanceMethod = null;

        //キャラクター選択画面が重すぎて軽くする暫定対応（非同期をやめてロードを同期ロードに変更させる）
        //シーン遷移にてfade画面の中でアセットのロードが重く画面停止している時間が長すぎるため
        //前シーンのアセットを破棄しないロード、遷移させないロードのため同期ロードに変更させる
        if (sceneAdvanceMethods.ContainsKey(nextSceneName))
        {
            // Any registered scene is routed to the synchronous GotoScene with the same arguments.
            // That means the Custom fade is used, and only unregistered scenes reach the
            // asynchronous load below.
            GotoScene(nextSceneName, args, destroyStocks);
            return;
       }

        // Reached only for unregistered scenes: Base fade, LoadLevelAsync through LoadScene, and
        // true as the last argument to Load.
        FadeManager.Instance.Load(() =>
        {
            if (destroyStocks) DestroystockScenes();
            var asyncs = new List<AsyncOperation>() { LoadScene(nextSceneName, true) };
            return asyncs;
        }, fadeType, true);

        if (advanceMethod != null) advanceMethod(args);
    }

    /// <summary>
    /// メニューを伴った形でシーンを遷移
    /// </summary>
    /// <param name="nextSceneName">次のシーン名</param>
    /// <param name="args">パラメータ</param>
    public static void GotoSceneWithMenuSet(string nextSceneName, BaseSceneController.BaseParams args = null)
    {
        // Same lookup as GotoScene, but stocked scenes are never destroyed here. That keeps a
        // stocked HUD alive, so AddMenuSet can reuse it.
        FadeManager.FadeType fadeType = FadeManager.FadeType.Base;
        Action<BaseSceneController.BaseParams> advanceMethod = null;
        if (sceneAdvanceMethods.ContainsKey(nextSceneName))
        {
            advanceMethod = sceneAdvanceMethods[nextSceneName];
            fadeType = FadeManager.FadeType.Custom;
        }

        FadeManager.Instance.Load(() =>
        {
            // The scene is loaded first, then the HUD is added. A synchronous LoadLevel replaces
            // the loaded scene, and the additive HUD load then comes on top of the new scene.
            var asyncs = new List<AsyncOperation>() { LoadScene(nextSceneName), AddMenuSet() };
            return asyncs;
        }, fadeType, false);

        if (advanceMethod != null) advanceMethod(args);
    }

    /// <summary>
    /// メニューを伴う形であり、かつ非同期でシーンを遷移
    /// </summary>
    /// <param name="nextSceneName"></param>
    /// <param name="args"></param>
    public static void GotoSceneWithMenuSetAsync(string nextSceneName, BaseSceneController.BaseParams args = null)
    {
        // Registered scenes are sent to GotoSceneWithMenuSet, and with them the MenuBase fade set
        // here is dropped in favour of Custom.
        FadeManager.FadeType fadeType = FadeManager.FadeType.MenuBase;
        Action<BaseSceneController.BaseParams> advanceMethod = null;

        //キャラクター選択画面が重すぎて軽くする暫定対応（非同期をやめてロードを同期ロードに変更させる）
        //シーン遷移にてfade画面の中でアセットのロードが重く画面停止している時間が長すぎるため
        //前シーンのアセットを破棄しないロード、遷移させないロードのため同期ロードに変更させる
        if (sceneAdvanceMethods.ContainsKey(nextSceneName))
        {
            GotoSceneWithMenuSet(nextSceneName, args);
            return;
        }

        FadeManager.Instance.Load(() =>
        {
            // The asynchronous path queues only the main scene; AddMenuSet is not called here.
            var asyncs = new List<AsyncOperation>() { LoadScene(nextSceneName, true) };
            return asyncs;
        }, fadeType, true);

        if (advanceMethod != null) advanceMethod(args);
    }

    /// <summary>
    /// メニューシーンロードを追加する
    /// </summary>
    /// <returns>シーンのロードを行うAsyncOperationステート返却</returns>
    public static AsyncOperation AddMenuSet()
    {
        // 一旦現在の状態でヘッダーのフラグを設定
        if (stockScenes.ContainsKey(SceneName.Hud))
        {
            // HUD内にキープされているHUDSceneを取得しフラグを設定する
            HudSceneController hudController = stockScenes[SceneName.Hud].GetComponent<HudSceneController>();
            // The stored global header and footer flags are applied to the existing HUD before
            // AddLoadScene sends it OnReloadScene and refreshes its footer.
            hudController.SetEnableHeader(IsShowHeader);
            hudController.SetEnableFooter(IsShowFooter);
        }
        // For a stocked HUD this returns null without loading. Otherwise the HUD scene is loaded
        // additively and synchronously, which also yields null.
        return AddLoadScene(SceneName.Hud);
    }

    /// <summary>
    /// Shows the stocked HUD and applies the given flags at once. They become the global defaults
    /// only when isEnable is true; otherwise a later AddMenuSet or modal close restores the
    /// previous defaults.
    /// </summary>
    public static void ShowMenuSet(bool isShowHeader = true, bool isShowFooter = true, bool isEnable = false)
    {
        if (stockScenes.ContainsKey(SceneName.Hud))
        {
            // HUD内にキープされているHUDSceneを取得しフラグを設定する
            HudSceneController hudController = stockScenes[SceneName.Hud].GetComponent<HudSceneController>();
            // The HUD GameObject is activated before the flags are applied, so a HUD hidden
            // through SetActive becomes visible again.
            hudController.gameObject.SetActive(true);
            hudController.SetEnableHeader(isShowHeader);
            hudController.SetEnableFooter(isShowFooter);
        }
        if(isEnable)
        {
            IsShowHeader = isShowHeader;
            IsShowFooter = isShowFooter;
        }

        // モーダルにも初期設定をかけておく
        if(modalSceneStack.Count > 0)
        {
            // The top modal always receives the flags, whatever isEnable is, so closing the modal
            // above it restores these values rather than the global ones.
            ModalStatus status = modalSceneStack.Peek();
            status.IsShowHeader = isShowHeader;
            status.IsShowFooter = isShowFooter;
        }
    }

    /// <summary>
    /// some scenes go to quest scene with menu set
    /// </summary>
    /// <param name="args">scene params</param>
    public static void GotoQuest(BaseSceneController.BaseParams args)
    {
        // Uses the indexer rather than ContainsKey, because Quest is one of the registered keys;
        // removing that entry would make this line throw KeyNotFoundException.
        FadeManager.FadeType fadeType = FadeManager.FadeType.Quest;
        Action<BaseSceneController.BaseParams> advanceMethod = sceneAdvanceMethods[SceneName.Quest];
        FadeManager.Instance.Load(() =>
        {
            // Entering a quest always destroys every stocked scene, including the HUD, so the
            // quest scene starts without a menu set.
            DestroystockScenes();
            return new List<AsyncOperation>() { LoadScene(SceneName.Quest) };
        }, fadeType, false);

        if (advanceMethod != null) advanceMethod(args);
    }

    /// <summary>
    /// some scenes go to quest multi scene with menu set
    /// </summary>
    public static void GotoQuestMulti()
    {
        FadeManager.FadeType fadeType = FadeManager.FadeType.Quest;
        // QuestMulti's delegate ignores its argument, which is why null is passed below.
        Action<BaseSceneController.BaseParams> advanceMethod = sceneAdvanceMethods[SceneName.QuestMulti];
        FadeManager.Instance.Load(() =>
        {
            DestroystockScenes();
            return new List<AsyncOperation>() { LoadScene(SceneName.QuestMulti) };
        }, fadeType, false);

        if (advanceMethod != null) advanceMethod(null);
    }

    /// <summary>
    /// go to scenario scene soon (Don't call fade-in)
    /// </summary>
    /// <param name="args">scenario scene params</param>
    public static void GotoScenarioSoon(ScenarioSceneController.ScenarioSceneParams args)
    {
        // There is no fade here: the scenario controller's event runs first, and then the scenario
        // scene is added on top of the current scene without unloading it.
        if (sceneAdvanceMethods.ContainsKey(SceneName.Scenario))
        {
            Action<BaseSceneController.BaseParams> advanceMethod = sceneAdvanceMethods[SceneName.Scenario];
            advanceMethod(args);
        }
        // AddScene loads synchronously and additively. If a Scenario scene is already stocked, it
        // is reused and sent OnReloadScene instead.
        AddScene(SceneName.Scenario);
    }

    /// <summary>
    /// level text, stamina text etc. on menu header
    /// </summary>
    public static void UpdateHeader()
    {
        // HUD内にキープされているHUDSceneを取得しフラグを設定する
        if( stockScenes.ContainsKey(SceneName.Hud) ){
            // Like the badge helpers below, this only forwards to the stocked HUD controller and
            // silently does nothing when no HUD is registered.
            HudSceneController hudController = stockScenes[SceneName.Hud].GetComponent<HudSceneController>();
            hudController.UpdateHeader();
        }
    }

    /// <summary>
    /// 友達リクエストのバッジ表示の切り替え
    /// </summary>
    /// <param name="visibleBadge">表示する場合はtrue/非表示にする場合false</param>
    public static void SwitchFriendRequestBadge(bool visibleBadge) {
        if(stockScenes.ContainsKey(SceneName.Hud)) {
            HudSceneController hudController = stockScenes[SceneName.Hud].GetComponent<HudSceneController>();
            hudController.SwitchFriendRequestBadge(visibleBadge);
        }
    }

    /// <summary>
    /// ミッションのバッジ表示の切り替え
    /// </summary>
    /// <param name="visibleBadge">表示する場合はtrue/非表示にする場合false</param>
    public static void SwitchMissionBadge(bool visibleBadge) {
        if(stockScenes.ContainsKey(SceneName.Hud)) {
            HudSceneController hudController = stockScenes[SceneName.Hud].GetComponent<HudSceneController>();
            hudController.SwitchMissionBadge(visibleBadge);
        }
    }

    /// <summary>
    /// ガチャのバッジ表示の切り替え
    /// </summary>
    /// <param name="badgeEndAt">表示する場合はBadgeEnd / 非表示にする場合０</param>
    public static void SetGachaBadgeEndAt(long badgeEndAt) {
        if(stockScenes.ContainsKey(SceneName.Hud)) {
            HudSceneController hudController = stockScenes[SceneName.Hud].GetComponent<HudSceneController>();
            hudController.SetGachaBadgeEndAt(badgeEndAt);
        }
    }

    /// <summary>
    /// シーンを遷移
    /// </summary>
    /// <param name="nextSceneName">次のシーン名</param>
    /// <param name="withOtherName">一緒に表示したい</param>
    /// <param name="args">パラメータ</param>
    /// <param name="destroyStocks">ストックされているシーンを破棄するかどうか</param>
    public static void GotoSceneWithOther(string nextSceneName, string withOtherName, BaseSceneController.BaseParams args = null, bool destroyStocks = false)
    {
        // Same as GotoScene, but a second scene is loaded additively after the main one, for
        // example a main scene together with an overlay that is shown alongside it.
        FadeManager.FadeType fadeType = FadeManager.FadeType.Base;
        Action<BaseSceneController.BaseParams> advanceMethod = null;
        if (sceneAdvanceMethods.ContainsKey(nextSceneName))
        {
            advanceMethod = sceneAdvanceMethods[nextSceneName];
            fadeType = FadeManager.FadeType.Custom;
        }

        FadeManager.Instance.Load(() =>
        {
            if (destroyStocks) DestroystockScenes();
            // If withOtherName is stocked, AddLoadScene reuses it, and its HUD refresh then sees
            // the new currentSceneName because LoadScene has already run.
            var asyncs = new List<AsyncOperation>() { LoadScene(nextSceneName), AddLoadScene(withOtherName) };
            return asyncs;
        }, fadeType, false);

        if (advanceMethod != null) advanceMethod(args);
    }

    /// <summary>
    /// open modal scene
    /// </summary>
    /// <param name="modalSceneName">scene name</param>
    /// <param name="args">scene params</param>
    public static void OpenModalScene(string modalSceneName, BaseSceneController.BaseParams args = null)
    {
        // Modals cannot be opened while a fade is in progress; the call is dropped silently.
        if(FadeManager.Instance.IsFade) return;
        FadeManager.FadeType fadeType = FadeManager.FadeType.Base;
        Action<BaseSceneController.BaseParams> advanceMethod = null;

        if (sceneAdvanceMethods.ContainsKey(modalSceneName))
        {
            advanceMethod = sceneAdvanceMethods[modalSceneName];
            fadeType = FadeManager.FadeType.Custom;
        }

        FadeManager.Instance.Load(() =>
        {
            // The modal is loaded additively and asynchronously, and the underlying scenes stay
            // loaded. The stack entry is added by RegisterModalScene, not here.
            List<AsyncOperation> sync = new List<AsyncOperation>() { AddLoadScene(modalSceneName, true) };
            return sync;
        }, fadeType, false);

        if (advanceMethod != null) advanceMethod(args);
    }

    /// <summary>
    /// close last opened modal scene
    /// </summary>
    /// <param name="advanceMethod">method, execution after loading</param>
    public static void CloseModalScene(Action advanceMethod = null)
    {
        // The stack can be empty because LoadScene clears it on every full scene change.
        if(modalSceneStack.Count == 0)
        {
            Debug.LogError("SceneManager.CloseModalScene : Don't exist modal scene!");
            return;
        }

        FadeManager.FadeType fadeType = FadeManager.FadeType.Modal;

        if(advanceMethod == null)
        {
            // The argument is true exactly when the caller supplied no callback to run after the
            // close.
            FadeManager.Instance.ReadyFlagClear(true);
        }
        else
        {
            FadeManager.Instance.ReadyFlagClear(false);
        }

        FadeManager.Instance.Load(() =>
        {
            // close modal scene
            ModalStatus modalStatus = modalSceneStack.Pop();
            // The scenes hidden under the popped modal are reactivated and notified through
            // SendMessage with CallbackResumeModal before the modal object is destroyed.
            foreach(BaseSceneController controller in modalStatus.BeforeScenes)
            {
                controller.gameObject.SetActive(true);
                controller.SendMessage(BaseSceneController.CallbackResumeModal);
            }
            // Object.Destroy is deferred to the end of the frame, so the modal stays in the
            // hierarchy until then.
            UnityEngine.Object.Destroy(modalStatus.ModalScene.gameObject);

            ModalStatus before = null;
            // With another modal still open, the HUD takes that modal's stored flags. With none
            // left, it falls back to the global IsShowHeader and IsShowFooter.
            if(modalSceneStack.Count > 0) before = modalSceneStack.Peek();
            if( stockScenes.ContainsKey(SceneName.Hud) ){
                HudSceneController hudController = stockScenes[SceneName.Hud].GetComponent<HudSceneController>();
                if( before != null){
                    hudController.SetEnableHeader(before.IsShowHeader);
                    hudController.SetEnableFooter(before.IsShowFooter);
                }else{
                    hudController.SetEnableHeader(IsShowHeader);
                    hudController.SetEnableFooter(IsShowFooter);
                }
            }
            // Returns null because closing loads nothing; FadeManager gets no operations to wait
            // on.
            return null;
        }, fadeType, false);

        // The callback runs right after Load returns, the same ordering the GotoScene variants
        // use.
        if (advanceMethod != null) advanceMethod();
    }

    /// <summary>
    /// 開いているモーダルシーンをすべて閉じる
    /// </summary>
    /// <param name="advanceMethod"></param>
    public static void CloseModalSceneAll(Action advanceMethod = null)
    {
        // The error text matches CloseModalScene, so the log does not tell which of the two close
        // methods was called.
        if(modalSceneStack.Count == 0)
        {
            Debug.LogError("SceneManager.CloseModalScene : Don't exist modal scene!");
            return;
        }

        FadeManager.FadeType fadeType = FadeManager.FadeType.Modal;

        if(advanceMethod == null)
        {
            FadeManager.Instance.ReadyFlagClear(true);
        }
        else
        {
            FadeManager.Instance.ReadyFlagClear(false);
        }

        FadeManager.Instance.Load(() =>
        {
            // modalSceneに引っかかっているモーダルシーンをすべてクローズする
            ModalStatus modalStatus = modalSceneStack.Pop();
            // Runs once per entry still below the popped top. With three modals A (bottom), B and
            // C (top), C is popped, the count becomes 2, and the loop destroys C and then B,
            // popping down to A. With a single modal the loop is skipped.
            for (int count = modalSceneStack.Count; count >= 1; count--)
            {
                UnityEngine.Object.Destroy(modalStatus.ModalScene.gameObject);
                int i = 0;
                foreach(BaseSceneController controller in modalStatus.BeforeScenes)
                {
                    // Scenes recorded under an intermediate modal are destroyed unless they are
                    // stocked scenes or modals themselves.
                    if( stockScenes.ContainsValue(controller.gameObject) == false
                        && controller as ModalSceneController == null ) UnityEngine.Object.Destroy(modalStatus.BeforeScenes[i]);
                    ++i;
                }
                modalStatus = modalSceneStack.Pop();
            }

            // Only the bottom modal's recorded scenes are reactivated and resumed, because they
            // are the ones that were visible before the first modal opened.
            foreach (BaseSceneController controller in modalStatus.BeforeScenes)
            {
                controller.gameObject.SetActive(true);
                controller.SendMessage(BaseSceneController.CallbackResumeModal);
            }
            UnityEngine.Object.Destroy(modalStatus.ModalScene.gameObject);

            if( stockScenes.ContainsKey(SceneName.Hud) ){
                HudSceneController hudController = stockScenes[SceneName.Hud].GetComponent<HudSceneController>();
                // No modal remains, so the HUD goes straight back to the global flags.
                hudController.SetEnableHeader(IsShowHeader);
                hudController.SetEnableFooter(IsShowFooter);
            }

            return null;
        }, fadeType, false);

        if (advanceMethod != null) advanceMethod();
    }

    /// <summary>
    /// モーダルを開く前のシーンを全て非アクティブにす
    /// </summary>
    public static void HideOthers()
    {
        // Does nothing when no modal is registered. Otherwise it deactivates the scenes recorded
        // under the top modal; CloseModalScene reactivates them.
        if (modalSceneStack.Count > 0)
        {
            List<BaseSceneController> before = modalSceneStack.Peek().BeforeScenes;
            foreach(BaseSceneController controller in before)
            {
                controller.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// registers opened modal scene with the scenes before it
    /// </summary>
    /// <param name="modalController">opened modal scene</param>
    public static void RegisterModalScene(ModalSceneController modalController)
    {
        // FindObjectsOfType returns only active objects, so scenes that were already hidden are
        // not recorded and will not be reactivated on close.
        BaseSceneController[] allScenes = UnityEngine.Object.FindObjectsOfType<BaseSceneController>();
        List<BaseSceneController> beforeScenes = new List<BaseSceneController>();
        foreach(BaseSceneController controller in allScenes)
        {
            // Controllers are excluded by GameObject name, not by reference, so any other
            // controller whose object has the same name as the modal is also left out.
            if( modalController.gameObject.name.Equals(controller.gameObject.name) == false)
                beforeScenes.Add(controller);
        }
        // Each call pushes a new entry, so registering the same modal twice needs two closes to
        // unwind.
        modalSceneStack.Push(new ModalStatus(modalController, beforeScenes));
    }

    /// <summary>
    /// シーンを追加
    /// </summary>
    /// <param name="addSceneName">追加シーン名</param>
    public static void AddScene(string addSceneName)
    {
        // The AsyncOperation is discarded, and because false is passed the additive load is
        // synchronous.
        AddLoadScene(addSceneName, false);
    }

    /// <summary>
    /// シーンのゲームオブジェクトをキャッシュする
    /// </summary>
    /// <param name="sceneName">シーン名</param>
    /// <param name="gameObject">シーンのゲームオブジェクト</param>
    public static void RegisterScene(string sceneName, GameObject gameObject)
    {
        // Dictionary.Add throws ArgumentException if the name is already registered, so a scene
        // must be unregistered before it is registered again.
        stockScenes.Add(sceneName, gameObject);
    }

    /// <summary>
    /// シーンのゲームオブジェクトをキャッシュから削除
    /// </summary>
    /// <param name="sceneName">シーン名</param>
    public static void UnregisterScene(string sceneName)
    {
        // Removing a name that is not registered just returns false, with no error.
        stockScenes.Remove(sceneName);
    }

    /// <summary>
    /// キャッシュしたシーンをアクティブにする
    /// </summary>
    /// <param name="sceneName">シーン名</param>
    /// <param name="active">アクティブにするかどうか</param>
    public static void SetActive(string sceneName, bool active)
    {
        // Only stocked scenes can be toggled; any other name only writes a log line.
        if (stockScenes.ContainsKey(sceneName))
        {
            GameObject gObj = stockScenes[sceneName];
            gObj.SetActive(active);
        }
        else
        {
            Debug.Log("SceneManager.SetActive : the scene is not register at SceneManager!");
        }
    }

    /// <summary>
    /// load action cancel
    /// </summary>
    /// after call this,you shoud call LoadInterrupt's method
    public static void LoadCancel()
    {
        // Drops the load action FadeManager is holding, so the fade has nothing to run until
        // LoadInterrupt or ForceLoad installs a new one.
        FadeManager.Instance.DeleteLoadAction();
    }

    /// <summary>
    /// it may need to appear connect failure modal scene or etc.
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="action">somthing action, default null</param>
    public static void LoadInterrupt(string sceneName, Action action = null)
    {
        // Marks the load as ready before replacing the pending action. The action itself sets
        // IsReadyFadeIn, so the fade-in is released only after the scene load has started.
        IsReadyLoad = true;
        FadeManager.Instance.OverwriteLoadAction(() =>
        {
            IsReadyFadeIn = true;
            DestroystockScenes();
            return new List<AsyncOperation>() { LoadScene(sceneName) };
        });
        // The optional action runs synchronously after the replacement, for example to open an
        // error modal over the current scene.
        if(action != null) action();
    }

    /// <summary>
    /// it dosen't fade, you can switch on immediately
    /// </summary>
    /// <param name="sceneName">scene name</param>
    public static void ForceLoad(string sceneName, BaseSceneController.BaseParams args = null)
    {
        // The scene's load event is looked up first because it is only used in the branch that
        // replaces a pending load action.
        Action<BaseSceneController.BaseParams> advanceMethod = null;
        if(sceneAdvanceMethods.ContainsKey(sceneName))
        {
            advanceMethod = sceneAdvanceMethods[sceneName];
        }

        // Without an active fade, this becomes GotoScene with stocked scenes destroyed, so a
        // forced load never reuses the HUD or other stocked scenes.
        if( FadeManager.Instance.IsFade )
        {
            // When FadeManager reports the scene load as already done, the new scene is loaded
            // directly inside the running fade and the fade-in is released at once.
            if ( FadeManager.Instance.IsAlreadyLoadScene )
            {
                IsReadyFadeIn = true;
                DestroystockScenes();
                LoadScene(sceneName);
            }
            else
            {
                FadeManager.Instance.ReadyFlagClear(false);
                // Without a registered load event, this method sets both ready flags itself. With
                // one, the flags are left alone here and the controller's event is called instead.
                if( advanceMethod == null){
                    IsReadyLoad = true;
                    FadeManager.Instance.OverwriteLoadAction(() =>
                    {
                        IsReadyFadeIn = true;
                        DestroystockScenes();
                        return new List<AsyncOperation>(){ LoadScene(sceneName) };
                    });
                }else{
                    FadeManager.Instance.OverwriteLoadAction(() =>
                    {
                        DestroystockScenes();
                        return new List<AsyncOperation>(){ LoadScene(sceneName) };
                    });
                    advanceMethod(args);
                }
            }
        }
        else
        {
            // Passing true destroys stocked scenes, the same effect the fade branches get from
            // DestroystockScenes.
            GotoScene(sceneName, args, true);
        }
    }

    /// <summary>
    /// Mirrors ForceLoad but adds the HUD through AddMenuSet and never destroys stocked scenes, so
    /// an existing HUD is reused and sent OnReloadScene. Without an active fade it falls back to
    /// GotoSceneWithMenuSet.
    /// </summary>
    public static void ForceLoadWithMenuSet(string sceneName, BaseSceneController.BaseParams args = null)
    {
        Action<BaseSceneController.BaseParams> advanceMethod = null;
        if(sceneAdvanceMethods.ContainsKey(sceneName))
        {
            advanceMethod = sceneAdvanceMethods[sceneName];
        }

        if( FadeManager.Instance.IsFade )
        {
            // Both loads here are synchronous, and their return values are ignored because nothing
            // waits on them.
            if ( FadeManager.Instance.IsAlreadyLoadScene )
            {
                IsReadyFadeIn = true;
                LoadScene(sceneName);
                AddMenuSet();
            }
            else
            {
                FadeManager.Instance.ReadyFlagClear(false);
                if( advanceMethod == null){
                    IsReadyLoad = true;
                    FadeManager.Instance.OverwriteLoadAction(() =>
                    {
                        IsReadyFadeIn = true;
                        // The same scene-then-HUD order as GotoSceneWithMenuSet, inside the
                        // replacement load action.
                        return new List<AsyncOperation>(){ LoadScene(sceneName), AddMenuSet() };
                    });
                }else{
                    FadeManager.Instance.OverwriteLoadAction(() =>
                    {
                        return new List<AsyncOperation>(){ LoadScene(sceneName), AddMenuSet() };
                    });
                    advanceMethod(args);
                }
            }
        }
        else
        {
            GotoSceneWithMenuSet(sceneName, args);
        }
    }

    /// <summary>
    /// immediately load scene
    /// </summary>
    /// <param name="sceneName">scene name</param>
    public static void ImmediatelyLoad(string sceneName)
    {
        // No fade, no load event, no destruction of stocked scenes. It does clear the modal stack
        // and update currentSceneName, like every LoadScene call.
        LoadScene(sceneName);
    }

    /// <summary>
    /// Goto Title [with Error Message]
    /// </summary>
    /// <param name="errorCode">error code (-1 if show no code)</param>
    public static void GoBackTitle(int errorCode = -1) {
        // タイトル画面以外は強制遷移させる
        string message;
        // -1 means no code, so it selects the message without a code. Any other value, including
        // 0, selects the message that includes the code.
        if (errorCode != -1) {
            message = global::Peldaria.Localizer.Translate(global::Jalvezo.Common.DictionaryKeys.Common.ErrorWillBackTitleAndCode,errorCode);
        } else {
            message = global::Peldaria.Localizer.Translate(global::Jalvezo.Common.DictionaryKeys.Common.ErrorWillBackTitle, errorCode);
        }
        // The scene change waits for the popup's close callback, so the current scene stays until
        // the player dismisses the message.
        SystemPopup.Instance.Open(message, null, () =>
        {
            // Before any scene has been loaded, or while in Intro, the Intro scene is loaded
            // directly without a fade. From any other scene, ForceLoad sends the player to Title
            // and destroys the stocked scenes.
            if (CurrentSceneName == string.Empty || CurrentSceneName == SceneName.Intro)
            {
                LoadScene(SceneName.Intro);
            }else{
                ForceLoad(SceneName.Title);
            }
            // The stop-all BGM event is posted after the scene switch has been requested, in both
            // branches.
            SoundManager.Instance.PostEvent(global::Jalvezo.Common.SoundEvents.Bgm.System.StopAllFadeOut);
        });
    }

    #endregion


#region Protected methods

    /// <summary>
    /// シーン遷移
    /// </summary>
    /// <param name="nextSceneName">次のシーン名</param>
    private static AsyncOperation LoadScene(string nextSceneName, bool isAsync = false)
    {
        // Every call discards the modal stack, even when the target turns out to be a stocked
        // scene and nothing is actually loaded.
        modalSceneStack.Clear();

        // A stocked scene is not loaded again. If it is active, its BaseSceneController gets
        // OnReloadScene through SendMessage. The result is null either way, and currentSceneName
        // is not updated.
        if (stockScenes.ContainsKey(nextSceneName))
        {
            GameObject gObj = stockScenes[nextSceneName];
            if (gObj.activeSelf) gObj.GetComponent<BaseSceneController>().SendMessage("OnReloadScene");
            return null;
        }

        AsyncOperation async = null;
        if (isAsync)
        {
            // The async operation is returned so FadeManager can wait on it. currentSceneName is
            // updated below right away, before the load finishes.
            async = Application.LoadLevelAsync(nextSceneName);
        }
        else
        {
            // A synchronous LoadLevel returns no operation, so this path returns null and then
            // triggers a resource release through TimeManager.
            Application.LoadLevel(nextSceneName);

            // リソースの開放を促す
            TimeManager.Instance.ForceRelease();
        }
        // Set for both sync and async loads, only after the stocked-scene check has returned early
        // for reused scenes.
        currentSceneName = nextSceneName;
        return async;
    }

    /// <summary>
    /// Loads the add scene.
    /// </summary>
    /// <returns>The add scene.</returns>
    /// <param name="addSceneName">Add scene name.</param>
    /// <param name="isAsync">If set to <c>true</c> is async.</param>
    private static AsyncOperation AddLoadScene(string addSceneName, bool isAsync = false)
    {
        // Reuses a stocked scene the same way LoadScene does, but an inactive stocked scene is
        // neither reloaded nor activated, and null is still returned.
        if (stockScenes.ContainsKey(addSceneName))
        {
            GameObject gObj = stockScenes[addSceneName];
            if (gObj.activeSelf)
            {
                gObj.GetComponent<BaseSceneController>().SendMessage("OnReloadScene");
                // If the reused scene carries a HUD controller, it is given the current scene name
                // and its footer is refreshed.
                HudSceneController hudController = gObj.GetComponent<HudSceneController>();
                if (hudController != null)
                {
                    hudController.SetSceneName(currentSceneName);
                    hudController.UpdateFooter();
                }
            }
            return null;
        }

        // The asynchronous additive load returns its operation for FadeManager; the synchronous
        // one returns null.
        if (isAsync)
        {
            return Application.LoadLevelAdditiveAsync(addSceneName);
        }
        else
        {
            Application.LoadLevelAdditive(addSceneName);
            return null;
        }
    }

    /// <summary>
    /// 保存域にあるシーンをすべて消去
    /// </summary>
    private static void DestroystockScenes()
    {
        // Returns early with nothing to destroy when no scene is stocked.
        if (stockScenes.Count == 0) return;

        // The values are copied into an array first, so the loop does not depend on the dictionary
        // staying unchanged while objects are destroyed. The dictionary itself is not cleared
        // here.
        GameObject[] objs = new GameObject[stockScenes.Values.Count];
        stockScenes.Values.CopyTo(objs, 0);
        for (int i = 0; i < objs.Length; i++)
        {
            // Destroy is deferred to the end of the frame, so the stocked objects still exist
            // while the rest of the current load action runs.
            UnityEngine.Object.Destroy(objs[i]);
        }
    }

#endregion
}
