/*
 * Runs the special-quest map scene. The static LoadSceneEvent runs before the scene. It stores a
 * clear-effect parameter in ApplicationCache, requests the special areas, downloads their images,
 * the base background and any stage cleared image, then sets SceneManager.IsReadyLoad. OnStart
 * builds the views from the area response and user data, loads their textures and sets
 * SceneManager.IsReadyFadeIn. OnEndFade takes the stored parameter back out of the cache and plays
 * the clear effect when the parameter holds a reward.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Jackpot;
using Peldaria;
using Jalvezo.Common;

public class SpecialQuestMapSceneController : BaseSceneController
{
    /// <summary>
    /// Carries the area and stage just cleared and their rewards into the scene. A null reward
    /// skips that reward's effect, and with both rewards null no clear effect plays.
    /// </summary>
    public class ClearEffectSceneParam : BaseParams
    {
        public int AreaId { get; set; }
        public int StageId { get; set; }
        public IncentiveMaster AreaClearIncentive { get; set; }
        public IncentiveMaster StageClearIncentive { get; set; }
    }

    private const string SceneParamKey = "SpecialQuestMapSceneParam";

    [SerializeField]
    private SpecialQuestHeaderView headerView;
    [SerializeField]
    private SpecialQuestAreaView areaView;
    [SerializeField]
    private SpecialQuestStageView stageView;
    [SerializeField]
    private QuestStageBottomPopupView bottomPopupView;
    [SerializeField]
    private SpecialQuestBgView bgView;
    [SerializeField]
    private SpecialQuestMaskView mask;

    /// <summary>
    /// Both modal events are one-shot: OnResumeModal and OnEndFadeModal invoke them and then set
    /// them to null, so a subscriber must add itself again for each modal.
    /// </summary>
    public event System.Action OnResumeModalEvent;
    public event System.Action OnEndFadeModalEvent;

    private SpecialQuestMapViewManager viewManager;

    public static void LoadSceneEvent(BaseParams args)
    {
        ClearEffectSceneParam sceneParam = args as ClearEffectSceneParam;
        // A non-null parameter is always stored, so OnEndFade can read it even when the scene is
        // entered without a clear. An empty parameter has both rewards null and plays no effect.
        ApplicationCache.Instance.Set<ClearEffectSceneParam>(SceneParamKey, sceneParam ?? new ClearEffectSceneParam());

        QuestMapTextureLoadItem clearedImageLoadItem = null;
        if (sceneParam != null)
        {
            using (var qsmmConnection = new QuestStageModelMasterConnection())
            {
                QuestStageModelMaster questStageModelMasterMaster
                    = qsmmConnection.GetByIds(sceneParam.AreaId, sceneParam.StageId);
                // The cleared image is queued only when the stage has one, so the congratulation
                // popup's image is part of this pre-scene download.
                if (questStageModelMasterMaster.HasClearImage)
                {
                    clearedImageLoadItem = QuestStageClearedImagePopup.CreateDownloadItem(
                                                questStageModelMasterMaster);
                }
            }
        }

        ApiRequest.Call<QuestSpecialAreaResponse>(
            null,
            (res) =>
        {
            var areaResponse = new QuestSpecialAreaResponse(res);
            // Queues one texture per special area in the response, playable or not, plus the
            // shared background. For example, three areas give four items, or five with a cleared
            // image.
            var loadItems = areaResponse.event_all.Select(area => CreateLoadItem(area.master)).ToList();
            loadItems.Add(new QuestMapTextureLoadItem(ResourceFormat.Bundle, "que_bg_base_01"));
            if (clearedImageLoadItem != null)
            {
                loadItems.Add(clearedImageLoadItem);
            }
            DownloadTexture(loadItems);
        }
        );
    }

    public static ClearEffectSceneParam CreateClearEffectParams(int areaId, int stageId, IncentiveMaster areaClearIncentive, IncentiveMaster stageClearIncentive)
    {
        return new ClearEffectSceneParam()
        {
            AreaId = areaId,
            StageId = stageId,
            AreaClearIncentive = areaClearIncentive,
            StageClearIncentive = stageClearIncentive
        };
    }

    private static void DownloadTexture(List<ILoadItem> loadItems)
    {
        var loadSequence = LoadSequence.Create(
            Daughters.LifeTimeEnum.OnLevelChange,
            Daughters.CategoryEnum.QuestMap);
        loadSequence.AddLoadItems(loadItems);    
        // IsReadyLoad is set only when this download sequence reports completion.
        loadSequence.OnDownloadCompleted = () => SceneManager.IsReadyLoad = true;
        loadSequence.ExecDownload();
    }

    private static ILoadItem CreateLoadItem(SpecialAreaMaster master)
    {
        return new QuestMapTextureLoadItem(ResourceFormat.Bundle, master.image);
    }

    private QuestSpecialAreaResponse GetResponseFromCache()
    {
        return ApiResponseHelper.GetResponseInstance<QuestSpecialAreaResponse>(true);
    }

    private ClearEffectSceneParam GetClearEffectSceneParamFromCache()
    {
        ClearEffectSceneParam sceneParam = ApplicationCache.Instance.Get<ClearEffectSceneParam>(SceneParamKey);
        ApplicationCache.Instance.Remove(SceneParamKey);
        return sceneParam;
    }

    protected override void OnAwake()
    {
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayQuestMap);
    }

    protected override void OnStart()
    {
        var response = GetResponseFromCache();

        this.viewManager = new SpecialQuestMapViewManager(headerView, areaView, stageView, mask);
        // Gives the highest cleared normal-difficulty area. DefaultIfEmpty makes it 0 when none
        // are cleared, where Max would otherwise throw on an empty sequence; for example, cleared
        // areas {1, 3} give 3.
        int currentClearAreaCount = User.Instance.QuestStatusService.GetClearedAreas(DifficultyCode.normal).DefaultIfEmpty().Max();
        int personLv = User.Instance.PersonInfo.level;
        var ticketList = from item in User.Instance.Items
                         where item.MasterData.effect_type == ItemEffectType.quest_ticket
                         select item;
        // Only playable areas reach the area view, although LoadSceneEvent downloaded images for
        // every area.
        var activeAreaList = response.event_all
                                     .Where(spArea => spArea.playable)
                                     .ToList();
        SpecialQuestMapCommand command = new SpecialQuestMapCommand(this, viewManager);

        bottomPopupView.Initialize(null);

        // Areaview
        List<ILoadItem> loadItems = areaView.Initialize(activeAreaList, ticketList, viewManager, currentClearAreaCount);

        // StageView
        ILoadItem bgLoadItem = bgView.Initialize();
        stageView.Initialize(viewManager, bottomPopupView, personLv, command);

        // Execute
        var loadSequence = LoadSequence.Create(Daughters.LifeTimeEnum.OnLevelChange, Daughters.CategoryEnum.QuestDeparture);
        loadSequence.AddLoadItems(loadItems);
        loadSequence.AddLoadItem(bgLoadItem);
        // IsReadyFadeIn is set only once the area items and the background item have loaded.
        loadSequence.OnLoadFinished = () => SceneManager.IsReadyFadeIn = true;
        loadSequence.ExecLoad();
    }

    protected override void OnEndFade()
    {
        // Reading the parameter also removes it from the cache, so the clear effect plays at most
        // once per scene load.
        ClearEffectSceneParam sceneParam = GetClearEffectSceneParamFromCache();
        if (viewManager.IsStartClearEffect(sceneParam))
        {
            viewManager.StartClearEffect(sceneParam);
        }
    }

    protected override void OnResumeModal()
    {
        if (this.OnResumeModalEvent != null)
        {
            this.OnResumeModalEvent();
            this.OnResumeModalEvent = null;
        }
    }

    protected override void OnEndFadeModal()
    {
        if (this.OnEndFadeModalEvent != null)
        {
            this.OnEndFadeModalEvent();
            this.OnEndFadeModalEvent = null;
        }
    }

    protected override void OnEscape()
    {
        // Escape closes the innermost open layer first: the bottom popup, then the stage list, and
        // otherwise the header's quest map handler runs.
        if (bottomPopupView.IsOpen)
        {
            bottomPopupView.OnCloseBtn();
        }
        else if (stageView.IsOpen)
        {
            stageView.OnBackBtn();
        }
        else
        {
            headerView.OnQuestMapBtn();
        }
    }
}
