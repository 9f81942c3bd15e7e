/*
 * Holds at most one scenario per trigger for a quest stage and plays it when asked. Scenarios come
 * from stage master data, minus those the user has already seen, or from fixed tutorial entries.
 * When a scenario returns, control goes back to the quest scene controller. Stage startup starts
 * the quest. Before-boss and after-boss first play the camera animation and mark the fade-in
 * ready, and after the fade they advance the wave or clear the quest.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvezo.Common;

public class QuestScenarioController
{
    private QuestSceneCtrl controller;
    private int areaId;
    private int stageId;
    /// <summary>
    /// Keyed by trigger. Add keeps the first scenario stored for a trigger and ignores later ones.
    /// </summary>
    private Dictionary<Peldaria.ScenarioTrigger, ScenarioData> scenarios = new Dictionary<Peldaria.ScenarioTrigger, ScenarioData>();

    private class ScenarioData
    {
        public ScenarioData(int id, string fileName, string labelName)
        {
            Id = id;
            FileName = fileName;
            LabelName = labelName;
        }

        public int Id { get; private set; }

        public string FileName { get; private set; }

        public string LabelName { get; private set; }
    }

    public QuestScenarioController(QuestSceneCtrl controller)
    {
        this.controller = controller;
    }

    public void LoadScenarios(int areaId, int stageId)
    {
        this.areaId = areaId;
        this.stageId = stageId;
        List<Peldaria.ScenarioMaster> masters;
        using (var conn = new ScenarioMasterConnection())
        {
            // ToList reads all rows before the using block disposes the connection.
            masters = conn.GetById(areaId, stageId).ToList();
        }

        foreach (var scenario in masters)
        {
            var scenario_id = scenario.id;
            // Seen scenarios are skipped, so a trigger whose scenarios were all seen stays absent
            // and IsExist returns false for it.
            if (User.Instance.SeenScenarioIds.Contains(scenario_id))
            {
                continue;
            }
            // When two unseen rows share a trigger, only the first in query order is kept.
            Add(trigger: scenario.trigger,
                id: scenario.id,
                fileName: scenario.filename,
                labelName: scenario.label
            );
        }
    }

    /// <summary>
    /// シナリオ（クエスト開始前/WAVE戻り/WAVE終了）で使われる、カメラのアニメーションの待機時間（数フレームでいい）
    /// </summary>
    static readonly float CameraAnimationWaitDelay = 0.5f;

    /// <summary>
    /// チュートリアルクエスト用シナリオ読み込み
    /// </summary>
    public void SetTutorialScenarios()
    {
        // Dictionary.Add throws if the trigger is already present, so this fails if LoadScenarios
        // already filled any of these three triggers or if it runs twice. All tutorial entries use
        // id 0.
        scenarios.Add(Peldaria.ScenarioTrigger.stage_startup, new ScenarioData(id: 0, fileName: TutorialScenarioSceneController.TutorialScenarioFile, labelName: TutorialScenarioSceneController.BeforeTutorialScenario));
        scenarios.Add(Peldaria.ScenarioTrigger.before_boss, new ScenarioData(id: 0, fileName: TutorialScenarioSceneController.TutorialScenarioFile, labelName: TutorialScenarioSceneController.TutorialBeforeBossScenario));
        scenarios.Add(Peldaria.ScenarioTrigger.after_boss, new ScenarioData(id: 0, fileName: TutorialScenarioSceneController.TutorialScenarioFile, labelName: TutorialScenarioSceneController.TutorialAfterScenario));
    }

    public bool IsExist(Peldaria.ScenarioTrigger trigger)
    {
        return scenarios.ContainsKey(trigger);
    }

    public void Play(Peldaria.ScenarioTrigger trigger)
    {
        if (!scenarios.ContainsKey(trigger))
        {
            // For an unknown trigger nothing opens, so none of the return callbacks follow.
            return;
        }
        var scenario = scenarios[trigger];

        if (trigger == Peldaria.ScenarioTrigger.stage_startup)
        {
            // Stage startup goes through GotoScenarioSoon, while the other triggers open the
            // scenario as a modal scene over the quest.
            SceneManager.GotoScenarioSoon(ScenarioSceneController.Create(scenario.FileName, scenario.LabelName, trigger));
        }
        else
        {
            SceneManager.OpenModalScene(SceneName.Scenario, ScenarioSceneController.Create(scenario.FileName, scenario.LabelName, trigger));
        }
    }

    /// <summary>
    /// シナリオの戻りで呼ばれる
    /// </summary>
    public void OnBackFromScenario(Peldaria.ScenarioTrigger trigger)
    {
        switch (trigger)
        {
            case Peldaria.ScenarioTrigger.stage_startup:
                controller.StartQuest();
                break;
            case Peldaria.ScenarioTrigger.before_boss:
            case Peldaria.ScenarioTrigger.after_boss:
                // カメラのアニメーションを再生させて
                QuestCameraAnimationManager.Instance.Play("start");
                // T秒後にフェードインさせる準備をする
                TimeManager.Instance.Add(CameraAnimationWaitDelay, () =>
                {
                    // Set only after CameraAnimationWaitDelay has passed, so the camera animation
                    // can start before the fade-in.
                    SceneManager.IsReadyFadeIn = true;
                });
                break;
        }
    }

    // シナリオの戻りフェード終了時に呼ばれる
    public void OnEndFadeBackFromScenario(Peldaria.ScenarioTrigger trigger)
    {
        switch (trigger)
        {
            case Peldaria.ScenarioTrigger.stage_startup:
                // Nothing to do here, since StartQuest already ran in OnBackFromScenario.
                break;
            case Peldaria.ScenarioTrigger.before_boss:
                // フェード終了後にwave進行
                controller.StartNextWave();
                break;
            case Peldaria.ScenarioTrigger.after_boss:
                // クエスト終了
                controller.Clear(0.5f);
                break;
        }
    }

    public List<int> GetSeenScenarioIds()
    {
        var seenIds = new List<int>();
        foreach (var scenario in scenarios.Values)
        {
            // Lists the id of every stored scenario, whether played or not. After
            // SetTutorialScenarios this gives three zeros.
            seenIds.Add(scenario.Id);
        }
        return seenIds;
    }

    private bool Add(Peldaria.ScenarioTrigger trigger, int id, string fileName, string labelName)
    {
        if (!scenarios.ContainsKey(trigger))
        {
            // Returns true only when a new trigger was stored. LoadScenarios ignores the result.
            scenarios.Add(trigger, new ScenarioData(id: id, fileName: fileName, labelName: labelName));
            return true;
        }
        return false;
    }
}
