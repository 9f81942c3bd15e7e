/*
 * Drives the engine for the scenario scene. LoadScenario loads the shared setting data and the
 * script named in param, boots the engine with them and calls BeginScenario, which raises the
 * frame rate to 60 and starts the game at param's label. EndScenario closes the modal, unloads the
 * scenario sound bank after BankUnloadDelay and sets the frame rate back to 30. param must already
 * have been filled by OnAwake when LoadScenario runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jackpot;
using Jalvezo.Common;

public partial class ScenarioSceneController : ModalSceneController
{
    #region Members
    /// <summary>
    /// Delay given to TimeManager between the modal closing and the scenario sound bank unloading.
    /// </summary>
    static readonly float BankUnloadDelay = 0.5f;
    #endregion  Members

    #region Unity Callbacks
    [SerializeField]
    private Utage.AdvEngine engine;

    /// <summary>
    /// シーン読み込みパラメータ
    /// </summary>
    ScenarioSceneParams param;

    static readonly string StartLabel = "Start";
    #endregion  Unity Callbacks

    #region Load
    public void LoadScenario()
    {
        var settingData = 
            ScenarioLoader.LoadSettings(
                ResourceFormat.Bundle, SettingDataManagerFileName, 
                Daughters.LifeTimeEnum.OnLevelChange, Daughters.CategoryEnum.Quest) 
            as Utage.AdvSettingDataManager;
        var script = 
            ScenarioLoader.LoadScript(
                ResourceFormat.Bundle, param.FileName, 
                Daughters.LifeTimeEnum.OnLevelChange, Daughters.CategoryEnum.Quest) 
            as Utage.AdvScenarioDataExported;

        var hasStart = false;
        // The script must have a label named Start. If no entry has that name, the first entry's
        // grid is added again under Start, so the same script can be entered either from its own
        // first label or from Start.
        foreach (var pair in script.List)
        {
            if (pair.Name == StartLabel)
            {
                hasStart = true;
                break;
            }
        }
        if (!hasStart)
        {
            script.List.Add(new Utage.StringGridDictionaryKeyValue(StartLabel, script.List[0].Grid));
        }
        var scriptExports = new Utage.AdvScenarioDataExported[] { script };
        engine.BootFromExportData(settingData, scriptExports, ResourcesPath);
        BeginScenario();
    }
    #endregion  Load

    #region Begin
    protected virtual void BeginScenario()
    {
        Application.targetFrameRate = 60;
        StartCoroutine(StartScenario(param.LabelName));
        SceneManager.IsReadyFadeIn = true;
    }

    protected virtual IEnumerator StartScenario(string scenarioLabel)
    {
        if (engine != null)
        {
            // A null or empty label falls back to StartGame without a label.
            if (!string.IsNullOrEmpty(scenarioLabel))
            {
                engine.StartGame(scenarioLabel);
            }
            else
            {
                engine.StartGame();
            }

            while (engine.IsEndScenario)
            {
                yield return 0;
            }
        }
    }
    #endregion  Begin

    #region End
    public virtual void EndScenario()
    {
        // When returning to the quest scene, param goes back to it through ApplicationCache under
        // QuestSceneCtrl.ScenarioBackKey and only IsReadyLoad is set. For other scenes, all BGM
        // fades out first and IsReadyFadeIn is also set.
        if (SceneManager.CurrentSceneName == SceneName.Quest)
        {
            SceneManager.CloseModalScene(() =>
            {
                TouchEffectManager.Instance.Deactivate();

                ApplicationCache.Instance.Set(QuestSceneCtrl.ScenarioBackKey, param);
                TimeManager.Instance.Add(BankUnloadDelay, () =>
                {
                    SoundBankManager.UnloadScenario();
                    SceneManager.IsReadyLoad = true;
                });
            });
        }
        else
        {
            SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopAllFadeOut);
            SceneManager.CloseModalScene(() =>
            {
                TimeManager.Instance.Add(BankUnloadDelay, () =>
                {
                    SoundBankManager.UnloadScenario();
                    SceneManager.IsReadyLoad = true;
                    SceneManager.IsReadyFadeIn = true;
                });
            });
        }

        // Undoes the 60 fps rate set in BeginScenario.
        Application.targetFrameRate = 30;
    }
    #endregion  End
}
