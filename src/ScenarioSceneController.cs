/*
 * Scene controller for the scenario modal. SceneLoadEvent stores the incoming ScenarioSceneParams
 * in ApplicationCache before the scene loads, and OnAwake reads them back and removes the entry,
 * so each set of parameters is used once. The Utage half of this class uses them to load and start
 * the script. It also hides the header and footer, unloads the quest sound bank when opened over
 * the quest scene, and ends the engine when disabled. Create is the factory other scenes call to
 * build the parameters.
 */
using UnityEngine;
using Jackpot;
using Jalvezo.Common;

public partial class ScenarioSceneController : ModalSceneController
{
    #region Members
    public static readonly string SettingDataManagerFileName = "JalvezoScenario Setting";
    public static readonly string ScenarioDataPath = "Default/ScenarioResources/Scenarios/";
    #endregion  Members

    #region Unity Callbacks
    static readonly string ResourcesPath = "Default/ScenarioResources";
    /// <summary>
    /// The cache key is the parameter type's name, which both SceneLoadEvent and OnAwake use.
    /// </summary>
    static readonly string ScenarioCacheKey = typeof(ScenarioSceneParams).ToString();

    protected override void OnAwake()
    {
        IsShowHeader = false;
        IsShowFooter = false;

        if (SceneManager.CurrentSceneName == SceneName.Quest)
        {
            // Opening over the quest scene unloads the quest sound bank; EndScenario later unloads
            // the scenario bank.
            SoundBankManager.UnloadQuest();
        }

        param = ApplicationCache.Instance.Get<ScenarioSceneParams>(ScenarioCacheKey);
        ApplicationCache.Instance.Remove(ScenarioCacheKey);

        // Localization is set up only once, and OnDisabled clears it again.
        if (!ScenarioLocalizer.IsInitialized)
        {
            ScenarioLocalizer.Init();
        }
    }

    protected override void OnStart()
    {
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnDisabled()
    {
        engine.EndScenario();
        ScenarioLocalizer.Clear();
    }

    protected override void OnEscape()
    {
        // Escape toggles the backlog instead of leaving the scene.
        if (engine.UiManager.IsOpenBackLog)
        {
            engine.UiManager.CloseBackLog();
        }
        else
        {
            engine.UiManager.OpenBackLog();
        }
    }
    #endregion  Unity Callbacks

    #region Events
    /// <summary>
    /// シーンのロード時に呼び出される静的メソッド
    /// </summary>
    /// <param name="args">パラメータ</param>
    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        var param = args as ScenarioSceneParams;
        // A valid argument is cached and the load goes ahead. Anything else logs an error, sets
        // both ready flags and then cancels the load.
        if (null != param)
        {
            ApplicationCache.Instance.Set(ScenarioCacheKey, param);
            SceneManager.IsReadyLoad = true;
        }
        else
        {
            Debug.LogError("ScenarioSceneController.SceneLoadEvent : The args is invalid!");
            SceneManager.IsReadyLoad = true;
            SceneManager.IsReadyFadeIn = true;
            SceneManager.LoadCancel();
        }
    }
    #endregion  Events

    #region Statics
    /// <summary>
    /// シナリオパラメータを生成する静的メソッド
    /// </summary>
    /// <param name="fileName">ロードするファイル名</param>
    /// <param name="labelName">シナリオ開始ラベル</param>
    /// <returns>シナリオパラメータ</returns>
    public static ScenarioSceneParams Create(string fileName, string labelName, Peldaria.ScenarioTrigger trigger)
    {
        return new ScenarioSceneParams(fileName, labelName, trigger);
    }
    #endregion  Statics

    #region Classes
    /// <summary>
    /// シナリオパラメータ
    /// </summary>
    public class ScenarioSceneParams : BaseSceneController.BaseParams
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileName">ロードするファイル名</param>
        /// <param name="labelName">シナリオ開始ラベル</param>
        public ScenarioSceneParams(string fileName, string labelName, Peldaria.ScenarioTrigger trigger)
        {
            this.FileName = fileName;
            this.LabelName = labelName;
            this.Trigger = trigger;
        }

        /// <summary>
        /// ロードするファイルの名前
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// シナリオ開始ラベル
        /// </summary>
        public string LabelName { get; private set; }

        public Peldaria.ScenarioTrigger Trigger { get; private set; }
    }
    #endregion  Classes

    #region Buttons
    #endregion  Buttons
}
