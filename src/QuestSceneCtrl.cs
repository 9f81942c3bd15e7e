/*
 * Drives one quest scene from pre-load to exit. Static methods run before the scene loads: they
 * check the parameters, then start the stage on the server, start the tutorial, or resume saved
 * progress. They store the parameters and stage info in an application cache keyed by type name,
 * and download the asset bundles. Finishing the download sets SceneManager.IsReadyLoad. After
 * load, OnAwake takes the cached objects back out, builds character data and the scenario
 * controller, sets up the quest managers and instantiates the models, then starts the quest after
 * a one-second delay. Waves then advance through the Clear and PlayerDeath events. The static
 * sessionId links the pre-load requests to the later progress, failure and result calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalvezo;
using Jalvezo.Common;
using Daughters;
using MiniJSON;
using Peldaria;

public class QuestSceneCtrl : BaseSceneController
{
	/// <summary>
	/// Holds everything SceneLoadEvent needs to pick a start path and everything OnAwake needs
	/// after the cache hands it back; properties are set only in the constructor.
	/// </summary>
	public class QuestParams : BaseSceneController.BaseParams
	{
		public QuestParams( int areaId,
							int stageId,
							DifficultyCode difficulty,
							PersonBattleParty party,
							int helperPersonId,
							PersonCharacter helper,
							bool isFriend,
							QuestBoostLevel boostLevel = null,
							QuestResumeData resumeData = null,
							bool isTutorial = false,
                            bool isDebugMode = false)
		{
			this.AreaId = areaId;
			this.StageId = stageId;
			this.Difficulty = difficulty;
			this.Party = party;
			this.HelperPersonId = helperPersonId;
			this.HelperCharacter = helper;
			this.IsFriend = isFriend;
			this.BoostLevel = boostLevel;
			this.ResumeData = resumeData;
			this.IsTutorial = isTutorial;
            this.IsDebugMode = isDebugMode;
		}

		public int AreaId { get; private set; }
		public int StageId { get; private set; }
		public DifficultyCode Difficulty { get; private set; }
		public PersonBattleParty Party { get; private set; }
		public int HelperPersonId { get; private set; }
		public PersonCharacter HelperCharacter { get; private set; }
		public bool IsFriend { get; private set; }
		public QuestResumeData ResumeData { get; private set; }
        public bool IsDebugMode { get; private set; }
		public bool IsTutorial { get; private set; }
        public QuestBoostLevel BoostLevel { get; private set; }
	}

	/// <summary>
	/// Static because the static pre-load paths set it, from the server response or from resume
	/// data, and the instance methods PostProgress, Retired and GotoResultScene read it later; the
	/// tutorial path leaves it as it was.
	/// </summary>
	private static long sessionId;
	/// <summary>
	/// Stays zero until StartQuest sets it to the number of enemy groups.
	/// </summary>
	protected int maxWave = 0;
	/// <summary>
	/// One-based; InitializeOnAwake sets it to saved Wave + 1 when resuming, so a saved Wave of 2
	/// restarts at wave 3.
	/// </summary>
	protected int currentWave = 1;
	protected QuestResumeData resumeData;
	protected QuestStageStartInfo startInfo;
	protected QuestUIPopupCommand popupCommand;
	protected List<QuestCharacterData> characters;
	protected List<QuestCharacterUnit> party;
	/// <summary>
	/// The outer index is the enemy group (wave) and the inner index is the enemy within it;
	/// LoadAssetModels fills the slots from load callbacks.
	/// </summary>
	protected List<List<QuestEnemyUnit>> enemies;
    protected QuestStartEffectManager startEffectManager;
    protected QuestScenarioController scenarioController;
	/// <summary>
	/// Passed with the continue request so that STONE_USE_ERROR maps to a null action.
	/// </summary>
	protected Dictionary<ErrorCode, System.Action> continueErrorHandler;
	/// <summary>
	/// Set only by GotoResultScene; OnEndFadeOut checks it before caching the character models.
	/// </summary>
	protected bool isGotoResult = false;
	
	/// <summary>
	/// Combined with the stored type's name, so each type has one cache slot and a second save of
	/// the same type replaces the first.
	/// </summary>
	private static readonly string AppCacheKeyPrefix = "QuestCacheKey";
    public static readonly string ScenarioBackKey = "QuestBackFromScenarioKey";

	protected bool isResume {
		get { return this.resumeData != null; }
	}

	[SerializeField]
	protected GameObject components;
	[SerializeField]
	protected QuestStageCtrl stageCtrl;
	[SerializeField]
	protected QuestPuzzleCtrl puzzleCtrl;
	[SerializeField]
	protected GameObject cameras;
	[SerializeField]
	protected QuestUIView uiView;

	/// <summary>
	/// The three start paths are exclusive and the tutorial check comes first, so tutorial
	/// parameters that carry resume data still take the tutorial path. The chat connection is
	/// closed only after the server succeeds, or at once on resume, which needs no request.
	/// </summary>
	public static void SceneLoadEvent(BaseSceneController.BaseParams args)
	{
		var questParams = args as QuestSceneCtrl.QuestParams;

		// クエストパラメータがそもそもおかしいので、画面遷移前の画面に戻る
		if(questParams == null)
		{
			// Cancels the pending load and raises both ready flags so SceneManager can return to
			// the previous screen instead of waiting on a download that never starts.
			SystemPopup.Instance.Open("不正な値が設定されました\n" + "元の画面に戻ります。", () => {
				SceneManager.LoadCancel();
				SceneManager.IsReadyFadeIn = true;
				SceneManager.IsReadyLoad = true;
			});
			return;
		}
		if(!questParams.IsTutorial)
		{
			// Tutorial runs leave CurrentQuest unchanged.
			CurrentQuest.Instance.Update(questParams.AreaId, questParams.StageId, questParams.Difficulty);
		}

		if (questParams.IsTutorial)
		{
			PostTutorialQuestRequest(questParams, () => {
				ChatManager.Instance.Disconnect();
			});
		}
		else if (questParams.ResumeData != null)
		{
			ResumeQuest(questParams);
			ChatManager.Instance.Disconnect();
		}
		else
		{
			PostQuestStageStartRequest(questParams, () => {
				ChatManager.Instance.Disconnect();
			});
		}
	}

    /// <summary>
    /// Needs a non-null Party and HelperCharacter, because both are dereferenced while the request
    /// is built.
    /// </summary>
    private static void PostQuestStageStartRequest(QuestParams questParams, System.Action onSuccess)
	{
		var parameters = new Dictionary<string, object>() {
			{ "area_id", questParams.AreaId },
			{ "stage_id", questParams.StageId },
			{ "difficulty", questParams.Difficulty },
			{ "party_id", questParams.Party.id },
			{ "partner_person_id", questParams.HelperPersonId },
			{ "partner_character_id", questParams.HelperCharacter.stack_id },
			{ "partner_job_m_id", questParams.HelperCharacter.current_job_m_id },
			{ "partner_accessory_id", questParams.HelperCharacter.accessory != null ? questParams.HelperCharacter.accessory.id : 0L },
			{ "boost_info", questParams.BoostLevel != null ? Json.Serialize(questParams.BoostLevel.Serialize()) : string.Empty},
		};

		// These four server error codes each open their matching popup instead of running the
		// success callback.
		var errHandler = new Dictionary<ErrorCode, System.Action>(){
			{ ErrorCode.STAMINA_NOT_ENOUGH, QuestUIPopupCommand.ShowStaminaNotEnoughError },
			{ ErrorCode.MULTIPLAY_ONLY, QuestUIPopupCommand.ShowMultiplayOnlyErrorError },
			{ ErrorCode.SPECIAL_EVENT_NOT_OPENED, QuestUIPopupCommand.ShowSpecialEventNotOpenedError },
			{ ErrorCode.ACCESSORY_IS_FULL, QuestUIPopupCommand.ShowAccessoryIsFullError }
		};



		ApiRequest.Call<QuestStageStartResponse>(parameters, (Dictionary<string, object> response) => {
			// Replaces the current party with the user's party that has the same id;
			// FirstOrDefault leaves null if none matches.
			Jalvezo.Common.User.Instance.PersonInfo.CurrentParty =  Jalvezo.Common.User.Instance.Parties.FirstOrDefault((PersonBattleParty party) => {
				return party.id == questParams.Party.id;
			});

			var res = new QuestStageStartResponse(response);
			var stageStartInfo = res.start_info;
			
			// Stored before caching and downloading so that every later progress, failure and
			// result call sends this session.
			sessionId = res.session_id;
			SaveApplicationCache<QuestParams>(questParams);
			// OnAwake reads both cached objects back once the scene has loaded.
			SaveApplicationCache<QuestStageStartInfo>(stageStartInfo);
			
			var characters = CreateQuestCharacterDataList(questParams);
			var enemyGroups = CreateEnemyGroupMasterList(stageStartInfo);
			// The completion callback raises IsReadyLoad, which lets the scene load go ahead.
			DownloadAssetBundles(characters, enemyGroups, stageStartInfo.area_id, stageStartInfo.stage_id, OnDownloadCompleted);

			var saveData = new Jalvezo.Quest.SaveData();
			saveData.Save();

			onSuccess();
		}, errHandler);
        // Posted as soon as the request is sent, without waiting for the response.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.System.StopFieldAll);
	}

    /// <summary>
    /// Sends an unsigned request with no parameters; the response supplies both the characters and
    /// the enemy groups.
    /// </summary>
    private static void PostTutorialQuestRequest(QuestParams questParams, System.Action onSuccess)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		ApiRequest.CallUnsigned<TutorialQuestResponse>(parameters, (Dictionary<string, object> response) => {
			var res = new TutorialQuestResponse(response);
			
			// Every tutorial enemy gets its turn value set to 1 before the start info is built
			// from these groups.
			foreach (var group in res.enemy_groups) {
				foreach (var enemy in group.enemy_list) {
					enemy.turn = 1;
				}
			}
			
            // The tutorial stage info is built on the client, with no drops and no boosts; the
            // area and stage values here match the ones passed to DownloadAssetBundles below.
            var stageStartInfo = new QuestStageStartInfo(
                99,
                99,
                Peldaria.DifficultyCode.normal,
                res.enemy_groups,
                new List<QuestEnemyDrop>(),
                string.Empty,
                new List<int>() { 0 },
                null,
                0,
                null,
                false,
                new List<QuestBoost>());


			SaveApplicationCache<QuestParams>(questParams);
			// The tutorial also caches its character list, because OnAwake builds tutorial
			// characters from it instead of from the party.
			SaveApplicationCache<List<PersonCharacter>>(res.characters);
			SaveApplicationCache<QuestStageStartInfo>(stageStartInfo);
			
			var characters = CreateQuestTutorialCharacterDataList(res.characters);
			var enemyGroups = CreateEnemyGroupMasterList(stageStartInfo);
			DownloadAssetBundles(characters, enemyGroups, 99, 99, OnDownloadCompleted);

            onSuccess();

		});
	}

	/// <summary>
	/// Resume makes no server call: the session id and stage info come from the saved data, while
	/// the download takes its area and stage from the parameters.
	/// </summary>
	private static void ResumeQuest(QuestParams questParams)
	{
		sessionId = questParams.ResumeData.SessionId;
		SaveApplicationCache<QuestParams>(questParams);
		SaveApplicationCache<QuestStageStartInfo>(questParams.ResumeData.StageInfo);

		var characters = CreateQuestCharacterDataList(questParams);
		var enemyGroups = CreateEnemyGroupMasterList(questParams.ResumeData.StageInfo);

		DownloadAssetBundles(characters, enemyGroups, questParams.AreaId, questParams.StageId, OnDownloadCompleted);
	}

	public static QuestParams CreateParams( int areaId,
											int stageId,
											DifficultyCode difficulty,
											PersonBattleParty party,
											int helperPersonId,
											PersonCharacter helper,
											bool isFriend,
											QuestBoostLevel boostLevel = null,
                                            QuestResumeData resumeData = null,
                                            bool isTutorial = false,
	                                        bool isDebugMode = false)
	{
		return new QuestParams(areaId, stageId, difficulty, party, helperPersonId, helper, isFriend, boostLevel, resumeData, isTutorial, isDebugMode);
	}

	protected static void SaveApplicationCache<T>(T obj)
	{
		// Type.ToString gives "QuestSceneCtrl+QuestParams" for the nested type, so the key becomes
		// the prefix followed by that name.
		string key = QuestSceneCtrl.AppCacheKeyPrefix + typeof(T).ToString();
		Jackpot.ApplicationCache.Instance.Set<T>(key, obj);
	}

	/// <summary>
	/// Reads each entry once: it removes the entry after reading, and returns default(T), which is
	/// null for these reference types, when nothing was stored.
	/// </summary>
	protected static T LoadApplicationCache<T>()
	{
		string key = QuestSceneCtrl.AppCacheKeyPrefix + typeof(T).ToString();

		if (!Jackpot.ApplicationCache.Instance.Contains(key))
		{
			return default(T);
		}

		T cacheObject = Jackpot.ApplicationCache.Instance.Get<T>(key);
		Jackpot.ApplicationCache.Instance.Remove(key);
		return cacheObject;
	}

	/*****************************************************
	 * コントロール実行
	 * **************************************************/
	public virtual void StartQuest()
	{
		// Order matters: maxWave must be set before puzzleCtrl.Initialize receives it, and panels
		// are created before that. Resumed progress is loaded after StartQuestPart. The wave event
		// handlers are registered last.
		SceneManager.IsReadyFadeIn = true;
		QuestCameraAnimationManager.Instance.PlayDefaultAnimation();
		components.SetActive(true);
		// With three enemy groups, for example, the quest has three waves.
		this.maxWave = this.startInfo.enemy_group_list.Count;
		puzzleCtrl.CreatePanels();
		puzzleCtrl.Initialize(startInfo, this.party, this.enemies, this.maxWave);
		// Receives currentWave, which is 1 on a fresh start and the saved wave + 1 on resume.
		puzzleCtrl.EnemyCtrl.ResumeItemAndCoinDrop(this.currentWave);

        puzzleCtrl.StartQuestPart();
		if(this.isResume)
		{
			puzzleCtrl.LoadProgress(this.resumeData.Wave);
		}
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.System.RunFar);

		// The auto-skill dialog appears only on a fresh, non-first-tutorial start. Closing it
		// moves the units; when they arrive the auto-skill effect plays and then GoToFirstWave
		// runs. OnCloseAutoSkillDialog runs as soon as the move begins, not when it ends.
		if(!QuestTutorialManager.Instance.IsFirstTutorial && !isResume)
        {
            // スキル発動
            this.startEffectManager.OpenAutoSkillDialog(this.startInfo.Name, this.OnOpenAutoSkillDialog, ()=>{
                this.ReadyToFirstWave(() => {
                    this.startEffectManager.PlayAutoSkillEffect(this.GoToFirstWave);
                });
                this.OnCloseAutoSkillDialog();
            });
		}
		else
		{
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.System.RunNear);
			this.ReadyToFirstWave(this.GoToFirstWave);
		}

		// An initial progress snapshot is saved except during the first tutorial.
		if(!QuestTutorialManager.Instance.IsFirstTutorial)
		{
			puzzleCtrl.SaveProgressData();
		}
        this.stageCtrl.IsScroll = true;
		// From here on, wave progress is driven by these two events rather than by direct calls.
		QuestEventHandler.Instance.Set(QuestEventHandler.EventType.Clear, this.OnClearCurrentWave);
        QuestEventHandler.Instance.Set(QuestEventHandler.EventType.PlayerDeath, this.OnDeath);
	}

    public void StartNextWave()
    {
        // Panels are rebuilt for each later wave before the battle banner; the first wave uses the
        // panels made in StartQuest.
        puzzleCtrl.CreatePanels();
        this.BattleStart();
    }
	protected override void OnResumeModal()
	{
		// Returning from the scenario scene leaves this key in the cache. It is read here without
		// being removed because OnEndFadeModal reads it again and then removes it.
		if(Jackpot.ApplicationCache.Instance.Contains(ScenarioBackKey))
		{
			var param = Jackpot.ApplicationCache.Instance.Get<ScenarioSceneController.ScenarioSceneParams>(ScenarioBackKey);
			this.scenarioController.OnBackFromScenario(param.Trigger);

            // Units start running again after every scenario except after_boss, which ends the
            // quest.
            if (param.Trigger != ScenarioTrigger.after_boss)
            {
			    puzzleCtrl.UnitCtrl.RunAnimationAll(true);
            }
		}
	}

	protected override void OnEndFadeModal()
	{
		if(Jackpot.ApplicationCache.Instance.Contains(ScenarioBackKey))
		{
			var param = Jackpot.ApplicationCache.Instance.Get<ScenarioSceneController.ScenarioSceneParams>(ScenarioBackKey);
			// Removed here so that later modal events don't replay the scenario return.
			Jackpot.ApplicationCache.Instance.Remove(ScenarioBackKey);
			this.scenarioController.OnEndFadeBackFromScenario(param.Trigger);
		}
	}

	protected override void OnEscape()
	{
		// During the first tutorial the back key never pauses; it shows a toast, and only while
		// pausing would otherwise be allowed.
		if(QuestTutorialManager.Instance.IsFirstTutorial)
		{
			if(puzzleCtrl.CanPressPauseButton)
			{
				Toast.Open(Localizer.Translate(Jalvezo.Common.DictionaryKeys.Quest.CanNotBack));
			}
			return;
		}
		// Any open skill confirmation closes before the pause popup is considered.
		QuestUISkillConfirmDialog.Close();
		if (puzzleCtrl.CanPressPauseButton) 
		{
			this.OnShowPausePopup();
		}
	}

    public virtual void Clear(float delay)
    {
        // Waits delay, then unloads the quest sound bank and plays the end voice, then waits
        // DelayTimeShowVictoryEffect before ShowVictory; the total wait is the sum of both delays.
        TimeManager.Instance.Add(delay, () =>
        {
			SoundBankManager.UnloadQuest();
            puzzleCtrl.UnitCtrl.PlayEndBattleVoice();
            TimeManager.Instance.Add(QuestConstantManager.DelayTimeShowVictoryEffect, () =>
            {
                this.ShowVictory();
            });
        });
    }
    #region 初期化処理
    /// <summary>
    /// Party members always get auto-skill; the helper is added last, with auto-skill only when a
    /// friend, and is skipped when null. The list therefore has the party size plus at most one
    /// entry.
    /// </summary>
    private static List<QuestCharacterData> CreateQuestCharacterDataList(QuestParams questParams)
    {
        List<QuestCharacterData> characters = new List<QuestCharacterData>();

        foreach (var character in questParams.Party.characters)
        {
            QuestCharacterData data = new QuestCharacterData(character);
            data.IsEnableAutoSkill = true;
            characters.Add(data);
        }

        if(questParams.HelperCharacter != null)
        {
            QuestCharacterData data = new QuestCharacterData(questParams.HelperCharacter);
            data.IsEnableAutoSkill = questParams.IsFriend;
            characters.Add(data);
        }
        return characters;
    }

	/// <summary>
	/// No tutorial character gets auto-skill.
	/// </summary>
	private static List<QuestCharacterData> CreateQuestTutorialCharacterDataList(List<PersonCharacter> characters)
	{
		List<QuestCharacterData> questCharacters = new List<QuestCharacterData>();
		foreach (var character in characters)
		{
			var data = new QuestCharacterData(character);
			data.IsEnableAutoSkill = false;
			questCharacters.Add(data);
		}
		return questCharacters;
	}

	/// <summary>
	/// Copies the list only; the group objects are shared with start_info.
	/// </summary>
	protected static List<QuestEnemyGroupMaster> CreateEnemyGroupMasterList(QuestStageStartInfo start_info)
	{
		List<QuestEnemyGroupMaster> enemyGroups = new List<QuestEnemyGroupMaster>();
		foreach (var enemyGroup in start_info.enemy_group_list)
		{
			enemyGroups.Add(enemyGroup);
		}
		return enemyGroups;
	}

    /// <summary>
    /// Flattens the actions of every enemy in every group, keeping duplicates.
    /// </summary>
    private static List<QuestEnemyAction> CreateEnemyActionList(List<QuestEnemyGroupMaster> enemyGroups)
    {
        var result = new List<QuestEnemyAction>();
        foreach (var group in enemyGroups)
        {
            foreach (var enemy in group.enemy_list)
            {
                result.AddRange(enemy.actions);
            }
        }
        return result;
    }
	#endregion
	/*****************************************************
	 * アセットバンドルのロード
	 * **************************************************/
	#region アセットのロード
	protected static void DownloadAssetBundles(List<QuestCharacterData> characters, List<QuestEnemyGroupMaster> enemyGroups, int areaId, int stageId, System.Action onDownloadCompleted)
	{
		// Downloads bundles only: the items get no parent and aren't instantiated, and
		// LoadAssetModels later creates the objects.
		LoadSequence load = LoadSequence.Create(true);

		load.AddLoadItems(
			LoadItemHelper.GetQuestCharacterDataLoadItems(
            ResourceFormat.Bundle,
				characters,
				null,
				false,
				LayerMask.NameToLayer("3D"),
				LayerMask.NameToLayer("Unit"),
                null,
				null)
            );	

		foreach(var group in enemyGroups)
		{
			load.AddLoadItems(
				LoadItemHelper.GetQuestEnemyLoadItems(
					ResourceFormat.Bundle,
					group.enemy_list,
					null,
					false,
					LayerMask.NameToLayer("3D"),
					LayerMask.NameToLayer("Unit"),
					null,
					null)
			);
		}
        foreach (var action in QuestSceneCtrl.CreateEnemyActionList(enemyGroups))
        {
            // Cut-in textures are fetched only for actions whose cut-in has a non-empty image
            // name.
            if (action.Cutin != null && !string.IsNullOrEmpty(action.Cutin.image))
            {
                load.AddDownloadFile(BundlePathTool.ExtractAssetBundleName(TextureFileSystem.GetQuestTexturePath(ResourceFormat.Bundle, action.Cutin.image)));
            }
        }
		foreach (var character in characters)
		{
			// 2D images are fetched only for characters whose job rarity is at least
			// HighRaritySkillCutinBorder; a rarity equal to the border is included.
			if (QuestConstantManager.HighRaritySkillCutinBorder <= character.Job.master.rarity)
            {
				if (string.IsNullOrEmpty(character.Character2DImageName) == false)
				{
					load.AddDownloadFile(BundlePathTool.ExtractAssetBundleName(TextureFileSystem.GetCharacter2DTexutrePath(ResourceFormat.Bundle, character.Character2DImageName)));
				}
			}
		}

		load.AddLoadItem(new StageLoadItem(
			ResourceFormat.Bundle,
			areaId,
			stageId));

		load.OnDownloadCompleted = onDownloadCompleted;
		load.ExecDownload();
	}

	private static void OnDownloadCompleted()
	{
		// Raises the same flag the invalid-parameter path raises, letting SceneManager finish the
		// scene load once the downloads are done.
		SceneManager.IsReadyLoad = true;
	}

	protected void LoadAssetModels(List<QuestCharacterData> characters, List<QuestEnemyGroupMaster> enemyGroups)
	{
		LoadSequence load = LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.Quest, false);

		// Four fixed slots, so the character list may hold at most four entries; each load
		// callback writes its unit into its own index.
		this.party = new List<QuestCharacterUnit>()
		{
			null,null,null,null
		};
		
		int count = 0;
		foreach (var character in characters)
		{
			// Copied into a per-iteration local so each callback keeps its own index; the party
			// order then follows the character list whatever order the loads finish in.
			int idx = count++;
			load.AddLoadItem(LoadItemHelper.GetQuestCharacterDataLoadItem(
                ResourceFormat.Bundle,
				character,
				transform,
				true,
				LayerMask.NameToLayer("3D"),
				LayerMask.NameToLayer("Unit"),
				(obj, character2) =>
				{
					var unit = obj.AddComponent<QuestCharacterUnit>();
					unit.Data = character2;
					this.party[idx] = unit;
				},
				null)
            );
		}
		// Each slot is first added as null so the callbacks can assign by [gidx][eidx] as the
		// loads complete.
		this.enemies = new List<List<QuestEnemyUnit>>();
		int groupCount = 0; 
		foreach (var group in enemyGroups)
		{
			int gidx = groupCount++;
			int enemyCount = 0;
            this.enemies.Add(new List<QuestEnemyUnit>());
            foreach (var enemy in group.enemy_list)
            {
				int eidx = enemyCount++;
				this.enemies[gidx].Add(null);
                load.AddLoadItem(LoadItemHelper.GetQuestEnemyLoadItem(
                    ResourceFormat.Bundle,
					enemy,
					transform,
					true,
					LayerMask.NameToLayer("3D"),
					LayerMask.NameToLayer("Unit"),
					(obj, enemy2) => {
                        var unit = obj.AddComponent<QuestEnemyUnit>();
                        unit.Data = new QuestEnemyData(enemy2);
	                    this.enemies[gidx][eidx] = unit;
                    },
                    null)
                );
            }
		}
		load.AddLoadItem(new StageLoadItem(
           ResourceFormat.Bundle,
			this.startInfo.area_id,
			this.startInfo.stage_id,
			null,
			false,
			(obj) => {
				// When the stage model arrives it is handed to stageCtrl and set up there.
				this.stageCtrl.StageObject = obj;
				this.stageCtrl.InitializeStage();
			}));

        load.AddLoadItems(QuestEffectManager.GetPreloadItems());

        // Runs once every queued item, including the preloaded effects, has loaded.
        load.OnLoadFinished = this.OnCompleteLoadCharacterModels;
		load.ExecLoad();
	}

	private void OnCompleteLoadCharacterModels()
	{
		// After one second, a fresh start with a stage_startup scenario hides the battle
		// components and plays the scenario instead of calling StartQuest; resumed runs always go
		// to StartQuest.
		if(scenarioController.IsExist(ScenarioTrigger.stage_startup) && !isResume)
		{
			TimeManager.Instance.Add(1.0f, () =>
			{
				this.components.SetActive(false);
				this.scenarioController.Play(ScenarioTrigger.stage_startup);
			});
		}
		else
		{
			TimeManager.Instance.Add(1.0f, () => {
				this.StartQuest();
			});
		}
	}
	#endregion

	#region クエスト進行
	/// <summary>
	/// Called after currentWave has been incremented. It records the wave and saves progress, then
	/// after TimeOfNextWave it scrolls the stage and runs the units, and after
	/// DelayTimeOfQuestStart it starts the next battle.
	/// </summary>
	private void GoToNextWave()
	{
		QuestScoreManager.Instance.ProgressedWave();
		this.PostProgress(false);
		TimeManager.Instance.Add(QuestConstantManager.TimeOfNextWave, () => {
			this.stageCtrl.IsScroll = true;
			puzzleCtrl.RunUnitNexWave(this.currentWave);
            TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfQuestStart, () => {
                // With maxWave 3, reaching currentWave 3 plays the before_boss scenario if one
                // exists instead of starting the battle.
                if ((this.currentWave >= this.maxWave) && scenarioController.IsExist(ScenarioTrigger.before_boss))
                {
                    scenarioController.Play(ScenarioTrigger.before_boss);
                }
                else
                {
                    this.StartNextWave();
                }
			});
		});
	}

    /// <summary>
    /// Unlike later waves, the first wave neither posts progress nor rebuilds panels.
    /// </summary>
    private void GoToFirstWave()
    {
        QuestScoreManager.Instance.ProgressedWave();
        TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfQuestStart, () => {
            this.BattleStart();
        });
    }

    private void ReadyToFirstWave(System.Action handler)
    {
        // The handler runs when the units reach their default position; the camera start animation
        // plays alongside the move.
        puzzleCtrl.UnitCtrl.MoveToDefaultPosition(0, QuestConstantManager.MoveScalaFirstWave, true, handler);
        QuestCameraAnimationManager.Instance.PlayStartAnimation();
    }

	private void BattleStart()
	{
		// Runs after the banner: it stops the running animation and stage scroll, then starts the
		// puzzle for the current wave.
		System.Action handler = () => {
			puzzleCtrl.UnitCtrl.RunAnimationAll(false);
			this.stageCtrl.IsScroll = false;
			puzzleCtrl.StartPuzzle(this.currentWave);
		};

        // A warning is shown instead of the wave banner only on the final wave and only when
        // boss_name_animation is set.
        if (this.maxWave <= this.currentWave && startInfo.boss_name_animation)
        {
            puzzleCtrl.UICtrl.Warning(handler);
            SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Common.PlayWarning);
        }
        else
        {
            puzzleCtrl.UICtrl.BattleStart(this.maxWave, this.currentWave, handler);
        }
	}

	protected virtual void PostProgress(bool isContinue)
	{
		// Nothing is sent during the first tutorial.
		if(QuestTutorialManager.Instance.IsFirstTutorial) return;
		
		// A continue reports the wave before puzzleCtrl.Wave, so Wave 3 sends battle_id 2; a
		// normal save sends the wave itself.
		int battleId = isContinue ?  puzzleCtrl.Wave - 1 : puzzleCtrl.Wave;
		int isContinued = isContinue ? 1 : 0;

        var parameters = new Dictionary<string, object>() {
			{ "session_id", sessionId },
			{ "battle_id", battleId },
			{ "result", Json.Serialize(QuestScoreManager.Instance.CreateResultDetail().Serialize()) },
			{ "is_continued", isContinued },
		};

		if (isContinue) {
			ApiRequest.Call<QuestStageProgressResponse>(parameters, (Dictionary<string, object> response) => {
				Revival();
                // The stone count is reduced locally by ContinueStoneCount only after the server
                // accepts the continue.
                Jalvezo.Common.User.Instance.PersonInfo.stone -= QuestConstantManager.Instance.ContinueStoneCount;
				PlayerPrefsUtil.DeleteKey (PrefKey.QUEST_DEAD);
			}, this.continueErrorHandler);
		} else {
			// 進行度保存
			ApiRequest.Call<QuestStageProgressResponse>(parameters, (Dictionary<string, object> response) => {
				// The local progress snapshot is saved only after the server has recorded the
				// progress.
				puzzleCtrl.SaveProgressData();
			} , true);
		}
	}

	private void Revival()
	{
        puzzleCtrl.Revival();
	}
	#endregion
	#region ポップアップ関連

	/// <summary>
	/// Confirming retires; cancelling returns to the continue prompt, so the player moves between
	/// these two popups until they choose one.
	/// </summary>
	protected void ShowConfirmRetired()
	{
        this.popupCommand.ShowConfirmRetired(QuestDropItemManager.Instance.Drops, () => {
			this.Retired();
		}, () => {
			this.ShowConfirmContinue();
		});
	}

	protected void ShowPausePopup()
	{
		puzzleCtrl.Pause = true;
		// Captured by both callbacks: confirming the last retire prompt only sets this flag, and
		// Retired runs when the pause popup's close callback fires; otherwise play resumes.
		bool isRetired = false;

		this.popupCommand.ShowPause(startInfo.Name, startInfo.mission_comp_incentive.Content, startInfo.last_mission_statuses,
		                            QuestDropItemManager.Instance.Drops,
                                    () => {
                                        this.popupCommand.ShowLastConfirmRetired(() => {
                                            isRetired = true;
                                        }, () => {
                                            // Cancelling the retire prompt resumes play at once.
                                            puzzleCtrl.Pause = false;
                                        });
                                    },
                                    (popup) => {
                                        if(isRetired)
                                        {
                                            Retired();
                                        }
                                        else
                                        {
                                            puzzleCtrl.Pause = false;
                                        }
                                    });
	}
	#endregion

	protected virtual void Retired()
	{
        // Gameplay stops and game over shows at once; the failure report waits three seconds.
        puzzleCtrl.UICtrl.GameOver();
        puzzleCtrl.Pause = true;
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Common.PlayGameOver);
        TutorialController.Instance.ForceEndCurrentTapTutorial(false);
        TutorialController.Instance.CheckStartedTapTutorial();
		TimeManager.Instance.Add(3f, () => {
		    var parameters = new Dictionary<string, object>() {
			     { "session_id", sessionId },
			     { "result", Json.Serialize(QuestScoreManager.Instance.CreateResultDetail().Serialize()) }
		     };
		     ApiRequest.Call<QuestStageFailedResponse>(parameters, (Dictionary<string, object> response) => {
		    	// A failed quest clears the saved resume count, resume data and death marker, so
		    	// it cannot be resumed or continued.
		    	PlayerPrefsUtil.DeleteKey (PrefKey.QUEST_RESUME_COUNT);
		    	PlayerPrefsUtil.DeleteKey (PrefKey.QUEST_RESUME_DATA);
		    	PlayerPrefsUtil.DeleteKey (PrefKey.QUEST_DEAD);
		    	 var res = new QuestStageFailedResponse(response);
		    	 Jalvezo.Common.User.Instance.PersonInfo = res.person;
		    	 SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.System.StopAllFadeOut);

		    	// Dead-reason tips are shown only when HP reached zero; retiring with HP left goes
		    	// straight to the map.
		    	if(QuestDamageManager.Instance.BattleInfo.CurrentHP == 0)
		    	{
		    		DeadCauseManager.Instance.JudgeDeadReason(puzzleCtrl.UnitCtrl.CharacterUnits,puzzleCtrl.EnemyCtrl.AllEnemies,puzzleCtrl.PanelCtrl.Panels,QuestDamageManager.Instance.BattleInfo.TotalHP,QuestScoreManager.Instance.TotalTurn);
		    		DeadCauseManager.Instance.ShowDeadReasonTips(GotoQuestMapScene);
		    	}
		    	else
		    	{
		    		GotoQuestMapScene();	    		
		    	}	     
		    });
		});
	}

    protected virtual void ShowVictory(System.Action handler = null)
    {
		// The optional handler runs after DelayTimeOfClear and before the scene change.
		puzzleCtrl.Clear(() =>
		{
			cameras.GetComponent<Animator>().SetTrigger("victory");
	        TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfClear, () => {
                if (handler != null)
                {
                    handler();
                }

	            // The first tutorial goes to the download scene in its tutorial phase instead of
	            // the result screen.
	            if (QuestTutorialManager.Instance.IsFirstTutorial)
				{
					SceneManager.GotoScene(
						SceneName.Download,
						DownloadSceneController.CreateParams(DownloadSceneController.ScenePhase.Tutorial),
						false);
				}
				else
				{
			       GotoResultScene();
				}
    		});
		});
    }

    protected virtual void GotoResultScene()
    {
        // Lets OnEndFadeOut keep the character models for the next scene.
        this.isGotoResult = true;
        SceneManager.GotoScene(SceneName.QuestResult, QuestResultSceneController.CreateParams(startInfo, sessionId, this.characters, this.scenarioController.GetSeenScenarioIds()));
    }

	void GotoQuestMapScene()
	{
		// Refreshes the player through the me request first; special-difficulty stages return to
		// the special quest map and all others to the normal map.
		ApiRequest.Call<PersonMeResponse>(null, (Dictionary<string, object> response) => {
			if(startInfo.difficulty != DifficultyCode.special)
			{
				SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap, null);
			}
			else
			{
				SceneManager.GotoSceneWithMenuSet(SceneName.SpecialQuestMap, null);
			}
		});
	}

    /// <summary>
    /// Passed to OpenAutoSkillDialog as its open callback; it is empty here so subclasses can
    /// override it.
    /// </summary>
    protected virtual void OnOpenAutoSkillDialog()
    {
        // ダイアログ表示直後に呼ばれるデリゲート
    }

    protected virtual void OnCloseAutoSkillDialog()
    {
        //　ダイアログ非表示直後に呼ばれるデリゲート
    }

	#region イベントリスナー
	private void OnClearCurrentWave()
	{
		// With maxWave 3, clearing waves 1 and 2 moves to the next wave, and clearing wave 3 ends
		// the quest.
		if(this.currentWave < this.maxWave)
        {
			this.currentWave++;

			this.GoToNextWave();
		}
		else
        {
        	if(scenarioController.IsExist(ScenarioTrigger.after_boss))
        	{
				// The quest sound bank is unloaded before the after_boss scenario plays, as Clear
				// would have done.
				SoundBankManager.UnloadQuest();
        		scenarioController.Play(ScenarioTrigger.after_boss);
        	}
        	else
        	{
				Clear(QuestConstantManager.DelayTimeVictoryEffect);
        	}
		}
	}

	private void OnDeath()
	{
		// Waits two seconds after the death event before offering a continue.
		TimeManager.Instance.Add(2f, () => {
			ShowConfirmContinue();
		});		
	}

	protected void OnShowPausePopup()
	{
		// Also subscribed to uiView.PauseHandler, so the UI pause button takes this same path.
		this.ShowPausePopup();
		puzzleCtrl.Pause = true;
	}

	private void OnClosePausePopup()
	{
		puzzleCtrl.Pause = false;
	}
	#endregion

	protected virtual void ShowConfirmContinue()
	{
        // Accepting sends a continue progress request, which revives on success; declining moves
        // to the retire confirmation.
        this.popupCommand.ShowConfirmContinue(() => {
			this.PostProgress(true);
		}, () => {
			this.ShowConfirmRetired();	
		});
	}
	
	protected override void OnAwake()
	{
		// Cache reads happen once each here, because LoadApplicationCache removes every entry it
		// returns.
		SoundBankManager.UnloadExceptCommonUI();

        this.startEffectManager = new QuestStartEffectManager(this.puzzleCtrl, this.puzzleCtrl.UICtrl);

		QuestParams par = LoadApplicationCache<QuestParams>();
		QuestStageStartInfo info = LoadApplicationCache<QuestStageStartInfo>();
		QuestResumeData resume = par.ResumeData;
        QuestScenarioController controller = new QuestScenarioController(this);
		// The tutorial uses built-in scenarios and its cached character list with assist turned
		// off; other runs load scenarios and build characters from the stored parameters.
		if (par.IsTutorial)
		{
            controller.SetTutorialScenarios();
		}
		else
		{
			controller.LoadScenarios(info.area_id, info.stage_id);
		}

		List<QuestCharacterData> characters;
		if (par.IsTutorial)
		{
			characters = CreateQuestTutorialCharacterDataList(LoadApplicationCache<List<PersonCharacter>>());
			QuestAssistManager.Instance.IsEnableTutorial = false;
		}
		else
		{
			characters = CreateQuestCharacterDataList(par);
		}

		this.InitializeOnAwake(info, characters, controller, resume);
		// The first tutorial starts from the tutorial flag; other runs look up tutorials by area,
		// stage and difficulty.
		if (par.IsTutorial) QuestTutorialManager.Instance.InvokeFirstTutorial(this.puzzleCtrl);
		else QuestTutorialManager.Instance.InvokeTutorialByGeo(this.puzzleCtrl, info.area_id, info.stage_id, info.difficulty);

		DeadCauseManager.Instance.Init(info,true);
	}
	
	protected void InitializeOnAwake(QuestStageStartInfo startInfo, List<QuestCharacterData> characters, QuestScenarioController scenarioController, QuestResumeData resumeData = null)
	{
		this.cameras.AddComponent<QuestCameraAnimationManager>(); // the scene file holds it on the cameras
		// Fields are set before the manager setup because isResume reads resumeData, and
		// LoadAssetModels at the end uses startInfo in its stage callback.
		this.startInfo = startInfo;
		this.scenarioController = scenarioController;
		this.resumeData = resumeData;
		this.characters = characters;

		this.IsEnableTouchEffect = false;
		QuestSoundManager.Instance.LoadBgm(startInfo.area_id, startInfo.stage_id);
		QuestConstantManager.Instance.GetStageConstant(this.startInfo.area_id, this.startInfo.stage_id, this.startInfo.difficulty);
		var panelSpriteManager = QuestPanelSpriteManager.Instance;
        QuestStagePanelTypeManager.Instance.Initialize(startInfo.area_id, startInfo.stage_id, startInfo.difficulty);
		Application.targetFrameRate = 30;
        // The score manager gets the wave count and receives resume data only when resuming.
        QuestScoreManager.Instance.Init(startInfo.enemy_group_list.Count, startInfo.area_id, startInfo.stage_id, startInfo.difficulty, this.isResume ? resumeData : null);

        QuestAssistManager.Instance.Init(this.puzzleCtrl.PanelCtrl, this.puzzleCtrl.UnitCtrl, this.puzzleCtrl.UICtrl, this.puzzleCtrl.UnitCamera);

		this.continueErrorHandler = new Dictionary<ErrorCode, System.Action>()
		{
			{ErrorCode.STONE_USE_ERROR, null}
		};
		this.popupCommand = new QuestUIPopupCommand();
        // A fresh start begins at wave 1; a resume starts at the wave after the saved one.
        this.currentWave = this.isResume ? (resumeData.Wave + 1) : 1;

		var enemyGroups = CreateEnemyGroupMasterList(startInfo);
		LoadAssetModels(this.characters, enemyGroups);

        // Subscribed here so the pause button works once the scene is initialized.
        uiView.PauseHandler += OnShowPausePopup;

		DropCoinManager.Instance.LoadCoins();
	}
	
	protected override void OnStart()
	{
		// Keeps the screen awake during the quest; OnDestroyed restores the system setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	protected override void OnUpdate()
	{
	}
	
	/// <summary>
	/// インスタンス破棄前の処理を記述。
	/// </summary>
	protected override void OnDestroyed()
	{

		// The quest sound bank is unloaded only when the object is destroyed during a level load.
		if (Application.isLoadingLevel)
		{
			SoundBankManager.UnloadQuest();
		}

		// Release is called on each quest manager listed below.
		QuestSoundManager.Release();
		QuestTimeManager.Release();
        QuestEffectManager.Release();
		QuestChainManager.Release();
		QuestDamageManager.Release();
        QuestConstantManager.Release();
		QuestPanelSpriteManager.Release();
		QuestTouchInputManager.Release();
        QuestCharacterActionSkillCtrl.Release();
        QuestDropItemManager.Release();
        QuestEventHandler.Release();
		QuestTutorialManager.Release();
        QuestAssistManager.Release();
        QuestStagePanelTypeManager.Release();
        DeadCauseManager.Release();

		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

    protected override void OnEndFadeOut()
    {
        // Runs only after GotoResultScene set the flag; retiring and the tutorial exit skip this
        // caching.
        if (isGotoResult)
        {
            ModelCache modelCache = ModelCache.Instance;

            //プレイヤーのモデルをdisableになるオブジェクトから切り離す(キャッシュ)
            foreach (var model in this.puzzleCtrl.UnitCtrl.CharacterUnits)
            {
                modelCache.Enqueue(model);
            }

			foreach (var model in this.puzzleCtrl.UnitCtrl.CharacterUnits)
			{
				// Each cached model's transform is moved back to the Unit layer.
				Jalvezo.Utils.Unity.SetLayer (model.transform, LayerMask.NameToLayer ("Unit"));
			}
        }
    }
}
