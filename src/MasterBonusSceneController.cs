/*
 * Runs the master bonus modal scene. The static SceneLoadEvent caches a parameter object, and
 * OnStart consumes it to set up the command and the motion controller. OnStart also records the
 * model's hierarchy before the model is placed in the scene. When the fade-out ends, that record
 * is applied back to the model and the caller's callback runs. Closing is refused until the motion
 * controller reports that it may close.
 */
using System;
using UnityEngine;
using Jackpot;
using JobMasterBonus = Peldaria.JobMasterBonus;
using DictionaryKeys = Jalvezo.Common.DictionaryKeys;

using Jalvezo.Utils;

public class MasterBonusSceneController : ModalSceneController
{
    [SerializeField]
    private MasterBonusMotionController controller;

    private static readonly string ApplicationCacheKeyForSceneParam = "MasterBonusSceneApplicationCacheKeyForSceneParam";
    private static readonly string ApplicationCacheKeyForModelInfo= "MasterBonusSceneApplicationCacheKeyForModelInfo";

    private MasterBonusCommand command;
    private GameObject model;
    private HierarchyInfo modelHierarchyInfo;
    private Action callback;


    /// <summary>
    /// シーン切り替え時に引数として渡される
    /// </summary>
    public class MasterBonusSceneParam : BaseSceneController.BaseParams
    {
        public MasterBonusSceneParam(int characterId, Peldaria.JobMaster jobMaster, GameObject model, Action callback)
        {
            this.CharacterId = characterId;
            this.JobMaster = jobMaster;
            this.Model = model;
            this.Callback = callback;
        }


        public int CharacterId { get; private set; }

        public Peldaria.JobMaster JobMaster { get; private set; }

        public GameObject Model { get; private set; }

        public Action Callback { get; private set; }
    }

    /// <summary>
    /// シーン切り替えで実行される
    /// </summary>
    /// <param name="args"></param>
    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        var sceneParam = args as MasterBonusSceneParam;
        // A non-matching args type is cached as null, which GetSceneParam then returns.
        ApplicationCache.Instance.Set(ApplicationCacheKeyForSceneParam, sceneParam);
        SceneManager.IsReadyLoad = true;
    }

    /// <summary>
    /// SceneLoadEventが受け取る引数を作成する
    /// </summary>
    /// <param name="characterId">キャラID</param>
    /// <param name="jobMaster">JobMaster</param>
    /// <param name="model">命令持ち状態のキャラモデル</param>
    /// <returns></returns>
    public static MasterBonusSceneParam CreateParams(int characterId, Peldaria.JobMaster jobMaster, GameObject model, System.Action callback)
    {
        return new MasterBonusSceneParam(characterId, jobMaster, model, callback);
    }

    protected override void OnAwake()
    {
        this.IsShowFooter = false;
        this.IsShowHeader = false;

        this.command = new MasterBonusCommand();
        this.controller.Init(this.command);
    }

    protected override void OnStart()
    {
        var param = GetSceneParam();

        this.model = param.Model;
        // The hierarchy record is built before controller.Setup passes the model to AddChild, so
        // OnEndFadeOut applies the state from before placement.
        this.modelHierarchyInfo = new HierarchyInfo(param.Model);
        this.callback = param.Callback;

        this.command.Setup(param);
        // The command is set up first, because the controller's later effect calls read the
        // JobMaster that the command stores.
        this.controller.Setup(param.Model, param, param.CharacterId);

        SceneManager.IsReadyFadeIn = true;
    }

    protected override void OnEndFadeOut()
    {
        this.modelHierarchyInfo.Apply(this.model);
        // The callback comes straight from the parameters and is invoked with no null check, so
        // callers must supply one.
        this.callback();
    }

    /// <summary>
    /// 他のCanCloseScene同様、他画面遷移をしていいかを決定するフラグ
    /// </summary>
    protected override void CloseModal()
    {
        // When CanCloseScene is still false the close request is ignored rather than queued.
        if (this.controller.CanCloseScene)
        {
            base.CloseModal();
        }
    }

    public static MasterBonusSceneParam GetSceneParam()
    {
        // Missing parameters are logged and returned as null, and OnStart then dereferences that
        // null.
        if (!ApplicationCache.Instance.Contains(ApplicationCacheKeyForSceneParam))
        {
            UnityEngine.Debug.LogError("SceneParam not found");
            return null;
        }

        var sceneParam = ApplicationCache.Instance.Get<MasterBonusSceneParam>(ApplicationCacheKeyForSceneParam);
        // Reading consumes the entry, so only the first call after SceneLoadEvent gets the
        // parameters; later calls log an error and return null.
        ApplicationCache.Instance.Remove(ApplicationCacheKeyForSceneParam);

        return sceneParam;
    }
}
