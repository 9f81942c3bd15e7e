/*
 * Runs the powerup modal scene. SceneLoadEvent stores the parameters in ApplicationCache, and
 * OnAwake takes them back out. OnStart loads the character model if none was passed, then
 * OnInitEnd builds one shared PowerupViewModel and hands it to every subview. It then creates the
 * Command, feeds it the items, the character and the stone count, and allows the fade-in.
 * StartPowerupEffect links the status view's gauge sequence to the character, luck and mask views.
 * While that runs, isEffecting turns the escape key into a skip.
 */
using Daughters;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 強化画面
/// </summary>
public class PowerupSceneController : ModalSceneController
{
    #region SceneParam

    public class PowerupSceneParams : BaseSceneController.BaseParams
    {
        public PersonCharacter Chara { get; set; }
        public Job Job { get; set; }
        public GameObject Model { get; set; }
    }

    /// <summary>
    /// Key shared by SceneLoadEvent, which writes the parameters, and GetSceneParamFromCache, which
    /// reads and removes them.
    /// </summary>
    private const string SceneParamKey = "PowerupSceneParameters";

    public static PowerupSceneParams CreateParams(PersonCharacter chara, Job job, GameObject model)
    {
        return new PowerupSceneParams()
        {
            Chara = chara,
            Job = job,
            Model = model,
        };
    }
    #endregion

    [SerializeField]
    private PowerupHeaderView headerView;
    [SerializeField]
    private PowerupLuckEffectView luckEffectView;
    /// <summary>
    /// パラメータ表示のみ（タッチ不可）
    /// </summary>
    [SerializeField]
    private PowerupJobStatusView charaStatusView;
    [SerializeField]
    private PowerupCharacterView charaView;
    [SerializeField]
    private PowerupExecutionView execView;
    [SerializeField]
    private PowerupMaskView maskView;
    [SerializeField]
    private PowerupBottomConsumeView bottomConsumeView;
    [SerializeField]
    private PowerupBottomStoneConsumeView bottomStoneConsumeView;
    [SerializeField]
    private PowerupStoneConfirmView stoneConfirmView;

    // エフェクト中
    private bool isEffecting;

    private PowerupSceneParams sceneParam;

    #region SceneController

    /// <summary>
    /// Set in OnAwake; the stone confirm view and the job status view reach Command through it.
    /// </summary>
    public static PowerupSceneController Instance { get; private set; }

    public PowerupCommand Command { get; private set; }

    /// <summary>
    /// Runs before the scene exists, so the parameters are passed through the cache instead of a
    /// field. If args is not a PowerupSceneParams, null is stored.
    /// </summary>
    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        var param = args as PowerupSceneParams;
        ApplicationCache.Instance.Set(SceneParamKey, param);
        SceneManager.IsReadyLoad = true;
    }

    #endregion

    public void StartPowerupEffect(int gainExp, int gainLuck)
    { 
        // The character's powerup motion starts only when experience is gained; a luck-only
        // powerup skips it.
        if (gainExp > 0) { this.charaView.StartPowerupEffect(); }

        Action onFinish = () =>
        {
            this.execView.VisibleMaterialMessage(true);     // 強化キャラを変更しているので更新が必要
            this.maskView.Deactivate();
            this.isEffecting = false;
        };

        var effectAction =
            this.charaStatusView.StartPowerupEffect(
                gainExp,
                gainLuck,
                onLvup              : this.charaView.StartLvupEffect,
                onLastLvup          : this.charaView.MotionGlad,
                onGaugeFinish       : this.charaView.FinishPowerupEffect,
                onLuckup            : this.luckEffectView.StartLuckEffect,
                onFinish            : onFinish);

        // The mask receives the skip action, so a touch during the sequence skips the gauge.
        // onFinish undoes these three steps.
        this.isEffecting = true;
        this.execView.VisibleMaterialMessage(false);
        this.maskView.Activate(effectAction);
    }

    public void OpenStoneConsumePopup()
    {
        this.bottomStoneConsumeView.Open(this.Command.Job);
    }

    public void OpenStoneConfirmPopup(Job job, int gainLv, int consumeStoneCount, Action onClose)
    {
        this.stoneConfirmView.Open(job, gainLv, consumeStoneCount, onClose);
    }

    protected override void OnEscape()
    {
        // During the sequence, escape behaves like a touch on the mask and skips. Otherwise the
        // first open popup closes, in the order item list, stone confirm, stone consume, and only
        // when none is open does the modal close.
        if (this.isEffecting)
        {
            // スキップ処理を実行
            this.maskView.OnTouchup();
            return;
        }

        if (this.bottomConsumeView.IsOpen)
        {
            this.bottomConsumeView.OnNegativeBtn();  // アイテム一覧のClose
            return;
        }

        if (this.stoneConfirmView.IsOpen)
        {
            this.stoneConfirmView.NegativeBtn(); // 強化による経験値取得確認のClose
            return;
        }

        if (this.bottomStoneConsumeView.IsOpen)
        {
            this.bottomStoneConsumeView.OnNegativeBtn();    // 強化による経験値取得画面のClose
            return;
        }

        base.CloseModal();
    }

    protected override void OnResumeModal()
    {
        var phaseList = new TutorialScreenPhase[] {
            TutorialScreenPhase.rarity3_evolution,
            TutorialScreenPhase.rarity4_evolution,
        };

        TutorialController.Instance.StartTutorial(phaseList);
    }

    protected override void OnEndFade()
    {
        var phaseList = new TutorialScreenPhase[] {
            TutorialScreenPhase.rarity3_job_master,
            TutorialScreenPhase.rarity4_job_master,
        };

        TutorialController.Instance.StartTutorial(phaseList);
    }
    /// <summary>
    /// If a model was passed in, it is used at once. Otherwise the model is downloaded and loaded,
    /// and OnInitEnd runs from the load callback.
    /// </summary>
    private void FetchCharacterModel(Action onEndFetch)
    {
        // すでに存在していればロードをスキップ
        if (this.sceneParam.Model != null)
        {
            onEndFetch();
            return;
        }

        CharacterModelMaster charaMaster;
        using (var connection = new CharacterModelMasterConnection())
        {
            charaMaster = connection.GetById(this.sceneParam.Chara.master.model_id);
        }

        var modelInfo = new CharacterModelInfo(
                charaMaster.gender, 
                this.sceneParam.Chara.master.model_id, 
                this.sceneParam.Job.JobModel.job_m_id, 
                this.sceneParam.Chara.pre_registration);

        var charaLoadItem = LoadItemHelper.GetCharacterModelLoadItem(
            ResourceFormat.Bundle,
            modelInfo,
            null,
            true,
            LayerMask.NameToLayer("Unit"),
            LayerMask.NameToLayer("Unit"),
            (obj, info) =>
            {
                // The loaded object's skinned mesh renderers are moved to the "Unit" layer. The
                // object is stored in the parameters so OnInitEnd can hand it to the character
                // view.
                obj.transform.SetLayer<SkinnedMeshRenderer>(LayerMask.NameToLayer("Unit"));
                this.sceneParam.Model = obj;
            });

        var sequence = LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.Default, true);
        sequence.AddLoadItem(charaLoadItem);
        sequence.OnLoadFinished = () =>
        {
            this.OnInitEnd();
        };

        sequence.ExecDownloadAndLoad();
    }

    private void OnInitEnd()
    {
        var powerupVM = new PowerupViewModel();
        var targetJob = this.sceneParam.Job;

        this.headerView.Initialize(powerupVM);
        this.charaView.Initialize(this.sceneParam.Model);
        this.charaStatusView.Initialize(powerupVM, targetJob, this.sceneParam.Chara.CharacterModel.id, this.sceneParam.Chara.master.id);
        this.luckEffectView.Initialize();
        this.execView.Initialize(powerupVM, this.sceneParam.Chara.master.id);
        this.stoneConfirmView.Initialize(powerupVM);
        this.bottomStoneConsumeView.Initialize();
        this.bottomConsumeView.Initialize(powerupVM, this.sceneParam.Chara.master.id);
        this.maskView.Initialize(powerupVM);

        this.Command = new PowerupCommand(powerupVM, this.charaView);
        // Items whose master id appears in the quest stage borders sort first with key -1, and the
        // rest follow by ascending master id. For example, ids 30, 10 and 20 with 30 in the
        // borders come out as 30, 10, 20.
        this.Command.SetMaterialItems(
            User.Instance.Items.OrderBy(i => User.Instance.QuestStageBorders.Exists(b => b.ItemId == i.MasterData.id) ? -1 : i.MasterData.id),
            targetJob);
        this.Command.SetPartyCharacter(this.sceneParam.Chara, targetJob);
        this.Command.SetPersonStone(User.Instance.PersonInfo.stone);

        // Fade-in waits until every view and the Command are set up.
        SceneManager.IsReadyFadeIn = true;
    }

    /// <summary>
    /// Removing the entry after reading means each set of parameters serves one scene instance.
    /// </summary>
    private PowerupSceneParams GetSceneParamFromCache()
    {
        var param = ApplicationCache.Instance.Get<PowerupSceneParams>(SceneParamKey);
        ApplicationCache.Instance.Remove(SceneParamKey);
        return param;
    }

    #region Feedback

    protected override void OnAwake()
    {
        Instance = this;
        this.IsShowHeader = false;
        this.sceneParam = this.GetSceneParamFromCache();
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayGacha);

    }

    protected override void OnStart()
    {
        this.FetchCharacterModel(OnInitEnd);
    }

    #endregion

}
