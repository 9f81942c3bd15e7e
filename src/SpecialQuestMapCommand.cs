/*
 * Clears a scenario-only special stage. StartScenarioOnlyStage finds the stage's first scenario
 * and sends the stage-clear API request. In the response it marks the stage cleared, registers
 * handlers on the scene controller and then opens the Scenario modal. When that modal resumes, the
 * handlers restore quest map BGM, refresh user data and update the stage view. After the fade they
 * start the clear effect with both first-clear incentives.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Daughters;
using Jackpot;
using Jalvezo.Common;

public class SpecialQuestMapCommand
{
	#region Singleton

	#endregion

	#region Constant

	#endregion

	#region Typedef

	#endregion

	#region Field
	private SpecialQuestMapSceneController sceneController;
    private SpecialQuestMapViewManager viewManager;

	#endregion

	#region PublicMethod

	public SpecialQuestMapCommand(SpecialQuestMapSceneController sceneController, SpecialQuestMapViewManager viewManager)
	{
		this.sceneController = sceneController;
		this.viewManager = viewManager;
	}

    /// <summary>
    /// 常にstageが解放されているクエストのクリア実行
    /// </summary>
    /// <param name="stage">実行するクエストのstage</param>
    public void StartScenarioOnlyStage(Peldaria.SpecialQuestStage stage)
	{
		ScenarioMaster scenarioMaster = null;

		using (var connection = new ScenarioMasterConnection())
		{
			// First throws if no scenario matches the area and stage ids.
			scenarioMaster = connection.GetById(stage.master.special_area_id, stage.master.id)
				.First();
		}

		// APIを叩く
		var request = new Dictionary<string, object>
		{
			{ "area_id", stage.master.special_area_id}, // 必須: エリアID
			{ "stage_id", stage.master.id }, // 必須: ステージID
			{ "difficulty", stage.master.DifficultyCode }, // 必須: 難易度
			{ "scenario_ids", MiniJSON.Json.Serialize(new List<int>{ scenarioMaster.id}) } // 必須: 選択したシナリオIDの配列
		};

		ApiRequest.Call<QuestScenarioStageResponse>(request, (Dictionary<string, object> responseDict) =>
		{
			var response = new QuestScenarioStageResponse(responseDict);

            // The cleared state is set locally before the scenario plays, so the stage view update
            // on resume reflects it.
            stage.challenge_state = ChallengeState.cleared;

            RegisterOnEndScenarioEvent(stage, response.stage_first_clear_incentive, response.area_first_clear_incentive);

            GotoScenarioScene(scenarioMaster);

		});
    }

    /// <summary>
    /// ユーザー情報更新APIリクエスト
    /// </summary>
    private void RequestUpdateUser()
    {
        // The response is ignored here.
        ApiRequest.Call<PersonMeResponse>(null, _ => { });
    }

    /// <summary>
    /// シナリオ終了時に行うイベントの登録
    /// </summary>
    /// <param name="stage">クリアしたステージ</param>
    /// <param name="stageClearIncentive">ステージ初回クリア報酬</param>
    /// <param name="areaClearIncentive">エリア初回クリア報酬</param>
    private void RegisterOnEndScenarioEvent(Peldaria.SpecialQuestStage stage, IncentiveMaster stageClearIncentive, IncentiveMaster areaClearIncentive)
	{
		// The argument order here puts the area incentive before the stage incentive, the reverse
		// of this method's parameters.
		SpecialQuestMapSceneController.ClearEffectSceneParam clearEffectInfo = SpecialQuestMapSceneController.CreateClearEffectParams(
            stage.master.special_area_id,
            stage.master.id,
            areaClearIncentive, 
			stageClearIncentive
		);
    
		// These handlers are added before GotoScenarioScene opens the modal, so they are in place
		// when it resumes.
		sceneController.OnResumeModalEvent += () =>{ SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayQuestMap); };
		sceneController.OnResumeModalEvent += RequestUpdateUser;
        sceneController.OnResumeModalEvent += () => {viewManager.UpdateStageView(stage); };

        sceneController.OnEndFadeModalEvent += () => {viewManager.StartClearEffect(clearEffectInfo); };
	}

    /// <summary>
    /// ScenarioSceneへ遷移
    /// </summary>
    /// <param name="master">再生するシナリオ</param>
    private void GotoScenarioScene(ScenarioMaster master)
    {
        // BGMを止める
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopBgmAll);

		ScenarioSceneController.ScenarioSceneParams param = ScenarioSceneController.Create(master.filename, master.label, master.trigger);

		SceneManager.OpenModalScene(SceneName.Scenario, param);
	}
	#endregion
}
