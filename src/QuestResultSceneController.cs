/*
 * Runs the quest result screen. A static load hook sends the clear result to the server, using the
 * single-player end request or the multiplayer clear request, and wraps the reply in
 * QuestClearResponse. It then parks that wrapper and the launch parameters in ApplicationCache and
 * only then marks the scene ready to load. OnStart takes both back out of the cache and feeds them
 * to the reward, score, mission and friend-request sub-controllers, then prepares the background
 * and the 3D celebration. Display then steps through ResultState: taps go to the active module or
 * advance the state, and the sequence ends in the friend request panel or a call to GotoQuestMap.
 */
using System;
using System.Collections.Generic;
using Jackpot;
using MiniJSON;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public partial class QuestResultSceneController : BaseSceneController
{
    /// <summary>
    /// Both keys are type names, so the static load path and OnStart agree on where the parameters
    /// and the response sit between scene load and scene start.
    /// </summary>
    private static readonly string SceneParamsCacheKey = typeof(QuestResultSceneParams).ToString();
    private static readonly string ClearResponseCacheKey = typeof(QuestClearResponse).ToString();

    /// <summary>
    /// Each display module has a running state followed by an End state that waits for a tap. None
    /// is the property's default until OnEndFade sets Reword, and FriendRequest is entered once the
    /// friend request panel takes over.
    /// </summary>
    public enum ResultState
    {
        None,
        Reword,
        RewordEnd,
        Score,
        ScoreEnd,
        Mission,
        MissionComplete,
        MissionEnd,
        FriendRequest,
    }

    /// <summary>
    /// クエストリザルトシーン起動時に渡すパラメータ
    /// </summary>
    public class QuestResultSceneParams : BaseParams
    {
        /// <summary>
        /// マルチ送信用のルームID
        /// </summary>
        public int? RoomCode { get; private set; }
        /// <summary>
        /// Sent as session_id by the single-player end request. It is 0 unless given, and the
        /// multiplayer CreateParams overload never passes it.
        /// </summary>
        public long SessionId { get; private set; }
        /// <summary>
        /// クエストスタート時の情報
        /// </summary>
        public QuestStageStartInfo StartInfo { get; private set; }
        /// <summary>
        /// 使用キャラ
        /// </summary>
        public List<QuestCharacterData> Characters { get; private set; }
        /// <summary>
        /// クエストリザルト詳細
        /// </summary>
        public QuestResultDetail Result { get; private set; }
        /// <summary>
        /// 前回のミッションの達成状況
        /// </summary>
        public List<QuestMission> LastMissionStatus { get; private set; }
        /// <summary>
        /// 見たパルホアドベント番号の配列
        /// </summary>
        public List<int> SeenScenarioIds { get; private set; }
        /// <summary>
        /// マルチプレイで残っていたユーザーIDのリスト
        /// </summary>
		public List<int> RemainPersonIds { get; private set; }
        
        /// <summary>
        /// Stores every argument as given, and the lists are kept by reference. roomCode being null
        /// is what later marks the run as single-player.
        /// </summary>
        public QuestResultSceneParams(int? roomCode,
            QuestStageStartInfo startInfo,
            List<QuestCharacterData> characters,
            List<QuestMission> lastMissionStatus,
            QuestResultDetail result,
            List<int> seenScenarioIds,
            List<int> remainPersonIds,
            long sessionId = 0)
        {
            this.RoomCode = roomCode;
            this.SessionId = sessionId;
            this.StartInfo = startInfo;
            this.Characters = characters;
            this.Result = result;
            this.LastMissionStatus = lastMissionStatus;
            this.SeenScenarioIds = seenScenarioIds;
            this.RemainPersonIds = remainPersonIds;
        }
        
        /// <summary>
        /// The single-player CreateParams passes a null room code and the multiplayer one passes an
        /// int. This flag picks the API in SceneLoadEvent and decides whether friend scores are
        /// shown.
        /// </summary>
        public bool IsSingle { get { return !RoomCode.HasValue; } }
        /// <summary>
        /// These shortcuts read straight through StartInfo, so StartInfo must be set before any of
        /// them is used.
        /// </summary>
        public int AreaId { get { return this.StartInfo.area_id; } }
        public int StageId { get { return this.StartInfo.stage_id; } }
        public DifficultyCode Difficulty { get { return this.StartInfo.difficulty; } }

        public List<QuestMissionMaster> Missions { get { return this.StartInfo.Missions; } }
        public IncentiveMaster CompleteReward { get { return this.StartInfo.mission_comp_incentive; } }
    }

    /// <summary>
    /// クリアAPIのレスポンス
    /// </summary>
    private partial class QuestClearResponse
    {
        /// <summary>
        /// Builds the single-player form of the response. helpers, firstEncounters,
        /// specialBonusItemId and encountAchieveSum are not assigned here, so they keep their
        /// default null or 0.
        /// </summary>
        public QuestClearResponse (QuestStageEndResponse response)
        {
            person = response.person;
            stageUnlocked = response.stage_unlocked;
            nextArea = response.next_area;
            nextDifficulty = response.next_difficulty;
            characterExp = response.history.character_exp;
            // Gives the gained experience, not the total: the returned exp minus the exp still
            // held locally. For example, 1500 returned against 1200 held gives 300, which relies
            // on PersonInfo not yet being updated.
            personExp = person.exp - User.Instance.PersonInfo.exp;
            masterBonuses = response.master_bonuses;
            coin = response.history.total_coin;
            // A null list marks the single-player form. OnStart checks it to choose which reward
            // Init overload to call.
            playerNumList = null;
            enemyDrops = response.history.enemy_drop;
            luckDropItems = new Dictionary<int, int>();
            // stage_drop arrives as a string and int.Parse throws if it isn't numeric. A value of
            // 0 leaves the dictionary empty; any other id is stored under key 0.
            var itemId = int.Parse(response.history.stage_drop);
            if (itemId != 0) {
                luckDropItems[0] = itemId;
            }
            incentiveMissions = response.IncentiveMissions;
            helper = response.history.friend_person;
            friendIds = response.friend_person_ids;
            lastHighScore = response.last_highscore;
            friendResult = response.friend_result;
            missionAllClearIncentive = response.mission_comp_incentive;
            areaClearIncentive = response.area_first_clear_incentive;
            stageClearIncentive = response.stage_first_clear_incentive;
            encountAchieveCount = response.encounter_achieved_count;

            // random_drop is optional, and when it is absent the adventure drop stays null.
            adventQuestDropItem = response.history.random_drop != null ? response.history.random_drop.incentive : null;
        }

        /// <summary>APIのレスポンスで返ってきた自身の情報</summary>
        public PrivatePerson person { get; private set; }

        /// <summary>マルチ時に居たプレイヤーの人数のリスト</summary>
        public List<int> playerNumList { get; private set; }

        /// <summary>クエストがアンロックされるかどうか</summary>
        public bool stageUnlocked { get; private set; }

        /// <summary>次にアンロックされるエリア番号</summary>
        public int? nextArea { get; private set; }

        /// <summary>次にアンロックされる難易度</summary>
        public int? nextDifficulty { get; private set; }

        /// <summary>キャラクター経験値</summary>
        public int characterExp { get; private set; }

        /// <summary>ユーザー経験値</summary>
        public int personExp { get; private set; }

        /// <summary>マスターボーナスのボーナスリスト</summary>
        public List<JobMastered> masterBonuses { get; private set; }

        /// <summary>ドロップ金額</summary>
        public int coin { get; private set; }

        /// <summary>撃破したモンスターのドロップリスト</summary>
        public List<QuestEnemyDrop> enemyDrops { get; private set; }

        /// <summary>運ドロップ</summary>
        public Dictionary<int, int> luckDropItems { get; private set; }

        /// <summary>特別報酬</summary>
        public int specialBonusItemId { get; private set; }

        /// <summary>報酬ミッションのリスト</summary>
        public List<QuestMissionMaster> incentiveMissions { get; private set; }

        /// <summary>使ったフレンドのユーザー情報</summary>
        public SimplePerson helper { get; private set; }

        /// <summary>使ったフレンドのユーザー情報のリスト</summary>
        public List<SimplePerson> helpers { get; private set; }

        /// <summary>フレンドのユーザーIDリスト</summary>
        public List<int> friendIds { get; private set; }

        /// <summary>前回のハイスコア</summary>
        public int lastHighScore { get; private set; }

        /// <summary>フレンドのスコアリスト</summary>
        public List<FriendQuestStageResult> friendResult { get; private set; }

        /// <summary>全ミッション達成ボーナス</summary>
        public IncentiveMaster missionAllClearIncentive { get; private set; }

        /// <summary>エリアクリアボーナス</summary>
        public IncentiveMaster areaClearIncentive { get; private set; }

        /// <summary>ステージクリアボーナス</summary>
        public IncentiveMaster stageClearIncentive { get; private set; }

        /// <summary>このクエストでフレンド申請できる人のリスト</summary>
        public List<OtherPerson> firstEncounters { get; private set; }

        /// <summary>エンカウント報酬取得回数</summary>
        public int encountAchieveCount { get; private set; }

        /// <summary>エンカウント報酬累積金額</summary>
        public int encountAchieveSum { get; private set; }

        /// <summary>冒険クエストドロップ報酬</summary>
        public IncentiveContent adventQuestDropItem { get; private set; }
    }
    
    /// <summary>
    /// 報酬、スコア等のスライドアニメーションが動く領域(のroot)
    /// </summary>
    [SerializeField, ObjectLabel("報酬、スコア等のrootオブジェクト", typeof(GameObject))]
    GameObject rewordsContainer;

    [SerializeField, ObjectLabel("背景", typeof(QuestStageBgView))]
    QuestStageBgView bgController;
    
    [SerializeField, ObjectLabel("3Dの制御コンポーネント", typeof(Result3DController))]
    Result3DController result3DController;

    [SerializeField, ObjectLabel("報酬関連の制御コンポーネント", typeof(ResultRewardController))]
    ResultRewardController rewordController;

    [SerializeField, ObjectLabel("スコア関連の制御コンポーネント", typeof(ResultScoreController))]
    ResultScoreController scoreController;

    [SerializeField, ObjectLabel("ミッション関連の制御コンポーネント", typeof(ResultMissionController))]
    ResultMissionController missionController;

    [SerializeField, ObjectLabel("フレンド申請の制御コンポーネント", typeof(ResultFriendRequestController))]
    ResultFriendRequestController friendRequestController;

    /// <summary>
    /// OnUpdate toggles this each frame so taps are blocked while a popup is open.
    /// </summary>
    [SerializeField, ObjectLabel("入力検知コンポーネント", typeof(ButtonAction))]
    ButtonAction touchHandler;
    
    [SerializeField, ObjectLabel("画面下部のスライド制御コンポーネント", typeof(SlideTransition))]
    SlideTransition slideTransition;

    /// <summary>
    /// Switched once, when the reward step hands over to the score step.
    /// </summary>
    [SerializeField, ObjectLabel("画面上部の表示制御コンポーネント", typeof(ResultUpperContentController))]
    ResultUpperContentController upperContentController;
    
    /// <summary>
    /// OnClickScreen has no case for None or FriendRequest, so taps do nothing in those states.
    /// </summary>
    public ResultState State { get; set; }

    /// <summary>
    /// The module that receives taps while a running state is active. OnEndFade and OnEndSlide set
    /// it.
    /// </summary>
    QuestResultBaseController currentController;

    /// <summary>
    /// Filled from ApplicationCache in OnStart.
    /// </summary>
    private QuestClearResponse response;

    private QuestResultSceneParams sceneParam;

    /// <summary>
    /// Expects a QuestResultSceneParams, and the as-cast leaves null for any other type. The room
    /// code decides which clear API is called.
    /// </summary>
    public static void SceneLoadEvent(BaseParams param)
    {
        var sceneParam = param as QuestResultSceneParams;
        if(sceneParam.IsSingle) {
            CallSingleQuestEndApi (sceneParam);
        } else {
            CallMultiQuestClearApi (sceneParam);
        }
    }
    
    /// <summary>
    /// Single-player overload: there is no room code, the previous mission statuses come from
    /// startInfo, and remainPersonIds is null. The score detail is a snapshot taken from
    /// QuestScoreManager at the moment of the call.
    /// </summary>
    public static QuestResultSceneParams CreateParams(QuestStageStartInfo startInfo, long sessionId, List<QuestCharacterData> characters, List<int> seenScenarioIds)
    {
        return new QuestResultSceneParams (null, startInfo, characters, startInfo.last_mission_statuses, QuestScoreManager.Instance.CreateResultDetail(), seenScenarioIds, null, sessionId);
    }
    
    /// <summary>
    /// Multiplayer overload: the caller supplies the room code, the mission statuses and the
    /// remaining players, and the session id stays 0.
    /// </summary>
    public static QuestResultSceneParams CreateParams(int roomCode, QuestStageStartInfo startInfo, List<QuestCharacterData> characters, List<QuestMission> last_mission_statuses, List<int> seenScenarioIds, List<int> remainPersonIds)
    {
        return new QuestResultSceneParams (roomCode, startInfo, characters, last_mission_statuses, QuestScoreManager.Instance.CreateResultDetail(), seenScenarioIds, remainPersonIds);
    }

    /// <summary>
    /// The result detail is serialized to a JSON string and nested as one value, and cleared is
    /// always true on this path.
    /// </summary>
    private static void CallSingleQuestEndApi(QuestResultSceneParams sceneParam)
    {
        var param = new Dictionary<string, object> () {
            { "session_id", sceneParam.SessionId },
            { "result", Json.Serialize(sceneParam.Result.Serialize ()) },
            { "cleared", true }
        };

        ApiRequest.Call<QuestStageEndResponse>(param, response =>
        {
            // On success, removes the saved resume count, the resume data and the dead flag from
            // PlayerPrefs before building the response.
            PlayerPrefsUtil.DeleteKey(PrefKey.QUEST_RESUME_COUNT);
            PlayerPrefsUtil.DeleteKey(PrefKey.QUEST_RESUME_DATA);
            PlayerPrefsUtil.DeleteKey(PrefKey.QUEST_DEAD);
            
            // The raw response is passed through the QuestStageEndResponse constructor before it
            // is converted into QuestClearResponse.
            var apiResponse = new QuestStageEndResponse(response);
            OnClearApiResponse(sceneParam, new QuestClearResponse(apiResponse));
            //チュートリアルがまだ終わっていないときは強制終了
            TutorialController.Instance.ForceEndCurrentTapTutorial(true);
        });
    }

    /// <summary>
    /// Sends the room code, the serialized result and the remaining person ids as a JSON string.
    /// </summary>
    private static void CallMultiQuestClearApi(QuestResultSceneParams sceneParam)
    {
        var param = new Dictionary<string, object> () {
            { "multi_stage_code", sceneParam.RoomCode },
            { "result", Json.Serialize(sceneParam.Result.Serialize ()) },
            { "remain_person_ids", Json.Serialize(sceneParam.RemainPersonIds) }
        };

        ApiRequest.Call<MultiQuestStageClearResponse>(param, response =>
        {
            var singleResponse = new MultiQuestStageClearResponse (response);

            OnClearApiResponse(sceneParam, new QuestClearResponse(singleResponse));
        });
    }
    
    /// <summary>
    /// Order matters here. Map effects and bonus incentives are recorded first, then the parameters
    /// and response are cached. Only after that, optionally after the story-seen request returns,
    /// is the scene allowed to load and the result BGM started.
    /// </summary>
    private static void OnClearApiResponse(QuestResultSceneParams sceneParam, QuestClearResponse response)
    {
        // Map unlock effects are queued only for non-special difficulty. Special clears show their
        // effect through the special quest map params in GotoQuestMap.
        if (sceneParam.Difficulty != DifficultyCode.special) {
            QuestMapEffectManager.Instance.Update (response.nextArea, response.nextDifficulty, response.stageUnlocked);
        }
        
        // The mission all-clear and area-clear incentives are stored under keys defined by
        // AreaAndMissionClearBonusEffectController.
        ApplicationCache.Instance.Set(AreaAndMissionClearBonusEffectController.MissionAllClearIncentiveKey,
            response.missionAllClearIncentive);

        ApplicationCache.Instance.Set(AreaAndMissionClearBonusEffectController.AreaClearIncentiveKey,
            response.areaClearIncentive);
        
        // Cached before IsReadyLoad is raised; OnStart reads and removes these two entries.
        ApplicationCache.Instance.Set(SceneParamsCacheKey, sceneParam);
        ApplicationCache.Instance.Set(ClearResponseCacheKey, response);

        // When scenarios were seen, loading waits for the story-seen request's callback. With none
        // seen, loading goes ahead at once, and both branches finish with the same two steps.
        if(sceneParam.SeenScenarioIds.Count > 0)
        {
            var param = new Dictionary<string, object> () {
            { "scenario_ids", Json.Serialize(sceneParam.SeenScenarioIds) }
        };

            ApiRequest.Call<QuestPostStorySeenResponse>(param, res =>
            {
                SceneManager.IsReadyLoad = true;
                SoundManager.Instance.PostEvent(SoundEvents.Bgm.Quest.PlayResult);
            });
        }
        else
        {
            SceneManager.IsReadyLoad = true;
            SoundManager.Instance.PostEvent(SoundEvents.Bgm.Quest.PlayResult);
        }

    }

    /// <summary>
    /// 画面がタップされた時の処理
    /// 右ボタンで呼ばれる
    /// </summary>
    public void OnClickScreen()
    {
        // In a running state the tap goes to the current module, if one is set. In an End state
        // the tutorial mask is hidden and the flow advances.
        switch (State)
        {
        case ResultState.Reword:
        case ResultState.Score:
        case ResultState.Mission:
        case ResultState.MissionComplete:
            if(currentController != null)
            {
                currentController.OnClick();
            }
            break;
        case ResultState.RewordEnd:
        case ResultState.ScoreEnd:
        case ResultState.MissionEnd:
            TutorialController.Instance.HideMask();
            GoNextState();
            break;
        }
    }
    
    /// <summary>
    /// 現在のモジュールの処理が終わり下部のスライドが終了したときの
    /// 起動されるコールバック
    /// </summary>
    public void OnEndSlide()
    {
        // RewordEnd hands over to the score module and ScoreEnd to the mission module. In any
        // other state the current module is simply begun again.
        switch (State)
        {
        case ResultState.RewordEnd:
            currentController = scoreController;
            State = ResultState.Score;
            break;
        case ResultState.ScoreEnd:
            currentController = missionController;
            State = ResultState.Mission;
            break;
        }
        currentController.Begin(this);
    }

    /// <summary>
    /// クエストマップ遷移
    /// </summary>
    public void GotoQuestMap()
    {
        // Drops any live multiplayer connection before leaving the result screen.
        if(PhotonService.Instance.HasConnected)
        {
            PhotonService.Instance.Disconnect();
        }
        
        // The scene change happens only inside the callback of the person info request, so it
        // waits for that reply.
        ApiRequest.Call<PersonMeResponse>(null, response =>
        {
            SoundManager.Instance.PostEvent(SoundEvents.Bgm.Quest.StopWin);
            // Special difficulty goes to the special quest map with the clear incentives, and the
            // other difficulties go to the regular map.
            if (this.sceneParam.Difficulty != DifficultyCode.special) {
                SceneManager.GotoSceneWithMenuSet (SceneName.QuestMap);
            } else {
                // Special difficulty opens the special quest map with the area and stage
                // first-clear incentives from the cached response.
                var param = SpecialQuestMapSceneController.CreateClearEffectParams (this.sceneParam.AreaId, this.sceneParam.StageId, this.response.areaClearIncentive, this.response.stageClearIncentive);
                SceneManager.GotoSceneWithMenuSet (SceneName.SpecialQuestMap, param);
            }
        });
    }

    protected override void OnStart() 
    {
        // Each cache entry is read and then removed, so the cache holds these values only between
        // scene load and scene start.
        this.sceneParam = ApplicationCache.Instance.Get<QuestResultSceneParams> (SceneParamsCacheKey);
        ApplicationCache.Instance.Remove (SceneParamsCacheKey);

        this.response = ApplicationCache.Instance.Get<QuestClearResponse> (ClearResponseCacheKey);
        ApplicationCache.Instance.Remove (ClearResponseCacheKey);

        QuestStageConstMaster questStageConstMaster = null;
        
        // One master lookup keyed by area, stage and difficulty; the connection is disposed right
        // after.
        using (var masterC = new QuestStageConstMasterConnection())
        {
            questStageConstMaster = masterC.GetByGeo(sceneParam.AreaId, sceneParam.StageId, sceneParam.Difficulty);
        }
        
        // A null playerNumList selects the single-player reward setup. Its last argument tells
        // whether the helper used is one of the user's friends.
        if (response.playerNumList == null) {
        rewordController.Init (sceneParam.Characters, 
            response.characterExp, 
            response.masterBonuses, 
            response.personExp, 
            response.enemyDrops, 
            response.luckDropItems, 
            response.coin, 
            response.adventQuestDropItem, 
            questStageConstMaster, 
            response.friendIds.Contains(response.helper.id));
        } else {
            // Takes the first seen scenario id, or 0 when none were seen; for example, [12, 15]
            // gives 12.
            int scenarioId = (sceneParam.SeenScenarioIds.Count > 0) ? sceneParam.SeenScenarioIds[0] : 0;
            rewordController.Init(sceneParam.Characters, 
                response.characterExp,
                response.masterBonuses, 
                response.personExp, 
                response.enemyDrops, 
                response.luckDropItems, 
                response.coin, 
                response.adventQuestDropItem,
                response.playerNumList,
                response.helpers,
                questStageConstMaster,
                scenarioId);
        }

        // Friend score comparison is only passed for single-player runs; multiplayer gets null.
        if(sceneParam.IsSingle)
        {
            scoreController.Init(response.lastHighScore, response.friendResult);
        }
        else
        {
            scoreController.Init(response.lastHighScore, null);
        }

        missionController.Init(sceneParam.Missions, sceneParam.LastMissionStatus, response.incentiveMissions, sceneParam.CompleteReward);

        // A single helper selects the one-person friend request setup. Otherwise the helpers list,
        // the first encounters and the encounter counts are used.
        if (response.helper != null) {
            friendRequestController.Init (response.helper, response.friendIds);
        } else {
            friendRequestController.Init (response.helpers, response.friendIds, response.firstEncounters, response.encountAchieveCount, response.encountAchieveSum);
        }

        // Runs once the background is ready. It collects master ids in party order, starts the
        // glad motion, and only then allows the fade-in.
        bgController.Initialize(sceneParam.AreaId, sceneParam.StageId, () =>
        {
            List<int> characterIds = new List<int> ();
            foreach (var characterData in sceneParam.Characters) {
                characterIds.Add (characterData.CharacterMaster.id);
            }
            result3DController.PlayGlad (characterIds);
            SceneManager.IsReadyFadeIn = true;
        });
    }
    
    /// <summary>
    /// The reward module starts 1 second after the fade ends; TimeManager hands this controller
    /// back to the callback.
    /// </summary>
    protected override void OnEndFade()
    {
        State = ResultState.Reword;
        currentController = rewordController;
        TimeManager.Instance.Add<QuestResultSceneController>(1.0f, (controller) =>
        {
            currentController.Begin(controller);
        }, this);
    }
    
    /// <summary>
    /// Blocks touch input while any of the three popup managers is showing and restores it once all
    /// are closed. It writes Enabled only when the value has to change.
    /// </summary>
    protected override void OnUpdate() 
    {
        var isShowPopup = PopupCacheManager.Instance.IsShow || SystemPopupCacheManager.Instance.IsShow || CustomStackPopupManager.IsShow;
        if(isShowPopup)
        {
            if(touchHandler.Enabled)
            {
                touchHandler.Enabled = false;
            }
        }
        else if(!touchHandler.Enabled)
        {
            touchHandler.Enabled = true;
        }
    }
    
    /// <summary>
    /// Sounds and cached models are released only when another level is loading. QuestScoreManager
    /// is released every time, since its result detail was already captured in the parameters.
    /// </summary>
    protected override void OnDestroyed() 
    {
        if(Application.isLoadingLevel)
        {
            SoundManager.Instance.UnloadAll();
            ModelCache.Release();
        }
        QuestScoreManager.Release ();
    }

    /// <summary>
    /// 次のステートに切り替える
    /// </summary>
    void GoNextState() 
    {
        // From ScoreEnd the flow goes to the mission slide if missions are shown, otherwise to the
        // friend request panel, otherwise to the map. Opening the friend request panel hides the
        // reward area and sets FriendRequest, where taps are ignored.
        switch (State)
        {
        case ResultState.RewordEnd:
            slideTransition.StartTransition();
            upperContentController.ChangeViewStatus ();
            break;
        case ResultState.ScoreEnd:
            if(missionController.IsShow)
            {
                slideTransition.StartTransition();
            }
            else if(friendRequestController.IsShow)
            {
                friendRequestController.Begin(this);
                rewordsContainer.SetActive(false);
                State = ResultState.FriendRequest;
            }
            else
            {
                GotoQuestMap ();
            }
            break;
        case ResultState.MissionEnd:
            if(friendRequestController.IsShow)
            {
                friendRequestController.Begin(this);
                rewordsContainer.SetActive(false);
                State = ResultState.FriendRequest;
            }
            else
            {
                GotoQuestMap ();
            }
            break;
        }
    }
}
