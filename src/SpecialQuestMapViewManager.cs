/*
 * Coordinates the map's views behind a shared input mask. Each switch opens the mask, closes the
 * current view, updates the header title in the close callback, opens the next view, and closes
 * the mask once that view has opened. StartClearEffect plays the post-clear reward sequence under
 * a greyed mask. It chains the stage reward, the area reward and, for an area clear, the
 * congratulation popup, with each step advancing from the previous step's callback.
 */
using Peldaria;
using Jalvezo.Common;

public class SpecialQuestMapViewManager
{
    public const string CommonRewardEffectPath = "Default/Effects/Prefabs/Home/Basic/2010101010/2010101010";
    public const string SpecialRewardEffectPath = "Default/Effects/Prefabs/Home/Basic/2010101070/2010101070";

    private SpecialQuestHeaderView headerView;
    private SpecialQuestAreaView areaView;
    private SpecialQuestStageView stageView;
    private SpecialQuestMaskView mask;

    public SpecialQuestMapViewManager(SpecialQuestHeaderView headeView, SpecialQuestAreaView areaView,
        SpecialQuestStageView stageView, SpecialQuestMaskView mask)
    {
        this.headerView = headeView;
        this.areaView = areaView;
        this.stageView = stageView;
        this.mask = mask;

        this.headerView.SwitchAreasTitle();
    }

    public void InitOpenAreaView()
    {
        mask.OpenMask();
        areaView.InitSlideIn(() => mask.CloseMask());
    }

    public void SwitchAreaView()
    {
        mask.OpenMask();
        stageView.Close(() =>
        {
            headerView.SwitchAreasTitle();
            areaView.Open(() => mask.CloseMask());
        });
    }

    public void SwitchStageView(PersonSpecialQuestArea spArea, int ticketCount, UnityEngine.Texture banner)
    {
        mask.OpenMask();
        areaView.Close(() =>
        {
            headerView.SwitchStagesTitle(spArea);
            stageView.Open(spArea, ticketCount, banner, () => mask.CloseMask());
        });
    }

    public void UpdateStageView(SpecialQuestStage stage)
    {
        stageView.UpdateView(stage);
    }

    /// <summary>
    /// Returns true when either reward is set. The parameter itself must not be null.
    /// </summary>
    public bool IsStartClearEffect(SpecialQuestMapSceneController.ClearEffectSceneParam sceneParam)
    {
        return sceneParam.AreaClearIncentive != null || sceneParam.StageClearIncentive != null;
    }

    /// <summary>
    /// The mask opens once here and closes once at the end of the chain, which keeps its open count
    /// balanced. For example, a stage clear with no area reward plays one effect, skips the
    /// congratulation popup and then closes the mask.
    /// </summary>
    public void StartClearEffect(SpecialQuestMapSceneController.ClearEffectSceneParam sceneParam)
    {
        mask.OpenMask();
        mask.SwitchColor(true);
        StartIncentiveEffect(CommonRewardEffectPath, sceneParam.StageClearIncentive, () =>
        {
            StartIncentiveEffect(SpecialRewardEffectPath, sceneParam.AreaClearIncentive, () =>
            {
                if (sceneParam.AreaClearIncentive != null)
                {
                    StartCongratulationEffect(sceneParam.AreaId, sceneParam.StageId, () =>
                    {
                        mask.CloseMask();
                        mask.SwitchColor(false);
                    });
                }
                else
                {
                    mask.CloseMask();
                    mask.SwitchColor(false);
                }
            });
        });
    }

    /// <summary>
    /// A null reward goes straight to the callback, which is how StartClearEffect passes over a
    /// missing stage or area reward. Otherwise the callback is not run directly but is added to the
    /// mask's TouchEvent, so the chain advances only on an OnMaskTouch. When the effect's animation
    /// ends, destroying the effect object is also added to that event.
    /// </summary>
    private void StartIncentiveEffect(string effectPath, IncentiveMaster incentive, System.Action callback)
    {
        if (incentive == null)
        {
            callback();
            return;
        }

        // Load effect
        var go = EffectManager.Instance.Play(effectPath,
                                             mask.gameObject,
                                             () => mask.TouchEvent += callback);

        // Delete effect gameobject when effect is end.
        go.transform.parent.GetComponent<AnimationLifeController>().EndHandler = () =>
        {
            mask.TouchEvent += callback;
            mask.TouchEvent += () => UnityEngine.GameObject.Destroy(go);
        };

        // Set data to reward effect
        var ctrler = go.GetComponent<CommonRewardEffectController>();
        ctrler.SetData(incentive, true);
    }

    private void StartCongratulationEffect(int areaId, int stageId, System.Action callback)
    {
        QuestStageModelMaster questStageModelMaster;
        using (var qsmmConnection = new QuestStageModelMasterConnection())
        {
            questStageModelMaster = qsmmConnection.GetByIds(areaId, stageId);
        }

        // Without a clear image the callback runs at once. With one, CustomPopup.Close is appended
        // after the caller's step, and the popup receives the combined callback, so invoking it
        // releases the mask and then closes the popup.
        if (questStageModelMaster.HasClearImage)
        {
            callback += CustomPopup.Close;
            CustomPopup.Open("Default/Prefabs/UI/SpecialQuestMap/QuestStageClearedImagePopup",
                             (go) =>
            {
                go.GetComponent<QuestStageClearedImagePopup>()
                  .Initialize(questStageModelMaster, callback);
            });
        }
        else
        {
            callback();
        }

    }
}
