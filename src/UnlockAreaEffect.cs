/*
 * Plays the world-map sequence after an area unlock as a state machine, each state paired with its
 * Enter method and moved on by a timer, effect or toast callback. The order is Wait, UnlockArea,
 * CharaDisappear, CharaAppear, GoToNewArea, End. StartUnlockEvent jumps straight to End when the
 * effect manager reports no unlocked area. IsPlayingEffect is true and the mask object active
 * while the sequence runs. The effect manager is cleared both at CharaAppear and at End.
 */
using System.Linq;
using Jalvezo.Common;

public class UnlockAreaEffect : BaseUnlockedQuestEffect
{
    private WorldMapView view;
    private StateMachine<State> state;
    private UnityEngine.GameObject mask;
    private UnityEngine.GameObject effectContainer;

    public UnlockAreaEffect(WorldMapView view, UnityEngine.GameObject mask, UnityEngine.GameObject effectContainer)
    {
        this.view = view;
        this.mask = mask;
        this.effectContainer = effectContainer;

        this.state = new StateMachine<State>();
        this.state.AddState(State.Wait, WaitEnter, null, null);
        this.state.AddState(State.UnlockArea, UnlockAreaEnter, null, null);
        this.state.AddState(State.CharaDisappear, CharaDisappearEnter, null, null);
        this.state.AddState(State.CharaAppear, CharaAppearEnter, null, null);
        this.state.AddState(State.GoToNewArea, GoToNewAreaEnter, null, null);
        this.state.AddState(State.End, EndEnter, null, null);
    }

    public bool IsPlayingEffect { get; private set; }

    public void StartUnlockEvent()
    {
        // Without an unlocked area, End still clears the manager, resets the flag and hides the
        // mask.
        if (QuestMapEffectManager.Instance.IsAreaUnlocked)
        {
            this.state.SetState(State.Wait);
        }
        else
        {
            // 常設ステージ解放演出がスキップされてしまった場合
            // チュートリアル直後などに得られた常設ステージIDの進捗が次回ロビーまで保存されていない場合を想定
            this.state.SetState(State.End);
        }
    }

    private void WaitEnter()
    {
        this.mask.SetActive(true);

        var timeManager = TimeManager.Instance;
        timeManager.Add(InitialWaitTime, () =>
        {
            this.state.SetState(State.UnlockArea);
        });
    }

    private void UnlockAreaEnter()
    {
        // ターゲットとなる常設ステージを決定する
        AreaMapController unlockedArea = this.view.AreaMaps.FirstOrDefault((map) => map.Id == QuestMapEffectManager.Instance.UnlockedAreaId);

        // 難易度
        string unlockedDifficultyName = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.QuestPrior.ModeHard);

        // Disposed in finally, so the connection is released even if GetByAreaId throws.
        QuestAreaMasterConnection areaConnection = new QuestAreaMasterConnection();
        string unlockedAreaName;
        try
        {
            // 解放された常設ステージの名前
            unlockedAreaName = areaConnection.GetByAreaId(unlockedArea.Id).Name;
        }
        finally
        {
            if (areaConnection != null)
            {
                areaConnection.Dispose();
            }
        }

        // 演出する位置を2次元空間から3次元空間に移し替える
        UnityEngine.Vector3 position = this.view.TwoDToThreeDPosition(unlockedArea.transform.position);
        // The effect container is placed on the area's position, converted from the 2D map camera
        // into 3D camera space.
        this.effectContainer.transform.position = position;

        // The state advances only when the release toast is closed, not when the effect ends; the
        // chime plays as the toast opens.
        StartAreaUnlockEffect(unlockedArea, this.effectContainer, () =>
        {
            string parts = Jalvezo.Common.DictionaryKeys.QuestPrior.AreaRrelease;
            var areaParts = Peldaria.Localizer.Translate(parts, unlockedArea.Id, unlockedAreaName);
            var toast = Toast.Open(areaParts, () => {
                this.state.SetState(State.CharaDisappear);
            });

			// 常設ステージ解放チャイム
			SoundManager.Instance.PostEvent(SoundEvents.Se.QuestMap.PlayMapPopArea);
        });

        // While this is true, the scene's escape handler ignores back presses.
        this.IsPlayingEffect = true;
    }

    private void CharaDisappearEnter()
    {
        // 自キャラの非表示エフェクト
        StartCharaDisappearEffect(this.view.CharaModel, this.view.CharaEffect, () =>
        {
            this.state.SetState(State.CharaAppear);
        });
    }

    private void CharaAppearEnter()
    {
        // 解放先のエリアにキャラモデルを表示
        var areaId = QuestMapEffectManager.Instance.UnlockedAreaId.Value;
        // The current quest moves to the highest unlocked stage of the new area at the current
        // difficulty before the model is placed, so StandModelOnCurrentArea finds the new area id.
        CurrentQuest.Instance.Update(areaId, User.Instance.QuestStatusService.GetUnlockQuestStages(areaId, CurrentQuest.Instance.Difficulty).Max(), CurrentQuest.Instance.Difficulty);
        this.view.StandModelOnCurrentArea();

        // エフェクト管理クラスの中身を破棄
        QuestMapEffectManager.Instance.Update(null);

        StartCharaAppearEffect(this.view.CharaModel, this.view.CharaEffect, () =>
        {
            this.state.SetState(State.GoToNewArea);
        });
    }

    private void GoToNewAreaEnter()
    {
        // ロード画面に遷移して次のエリアのマップを再読み込み。
        SceneManager.GotoScene(SceneName.Download, DownloadSceneController.CreateParams(DownloadSceneController.ScenePhase.StageDepended, CurrentQuest.Instance.AreaId), false);

        // End follows right after the scene change is requested, hiding the mask and clearing the
        // flag.
        this.state.SetState(State.End);
    }

    private void EndEnter()
    {
        // エフェクト管理クラスの中身を破棄
        QuestMapEffectManager.Instance.Update(null);

        this.IsPlayingEffect = false;
        this.mask.SetActive(false);
    }
}
