/*
 * Starts the tutorial by sending the player straight into the scenario scene, using file Scenario0
 * at label Chapter0-4 with the world_startup trigger. When the modal fade ends, all BGM fades out,
 * and after a delay of 2 the game moves to the quest map with its menu set.
 */
using UnityEngine;
using Jackpot;
using Jalvezo.Common;

public class TutorialScenarioSceneController : BaseSceneController
{
    #region Constants
    public static readonly string TutorialScenarioFile = "Scenario0";
    public static readonly string BeforeTutorialScenario = "Chapter0-1";
    public static readonly string TutorialBeforeBossScenario = "Chapter0-2";
    public static readonly string TutorialAfterScenario = "Chapter0-3";
    public static readonly string AfterTutorialScenario = "Chapter0-4";
    #endregion Constants

    #region Unity callbacks
    protected override void OnStart()
    {
        var param = ScenarioSceneController.Create(TutorialScenarioFile, AfterTutorialScenario, Peldaria.ScenarioTrigger.world_startup);
        SceneManager.GotoScenarioSoon(param);

        SceneManager.IsReadyFadeIn = true;
    }
    #endregion Unity callbacks

    #region Events
    protected override void OnEndFadeModal()
    {
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopAllFadeOut);
        TimeManager.Instance.Add(2, () =>
        {
            SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap, null);
        });
    }
    #endregion Events
}
