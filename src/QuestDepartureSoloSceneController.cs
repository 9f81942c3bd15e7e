/*
 * Prepares and runs the solo quest departure screen. Before loading, the static load event caches
 * the scene parameters and starts two asynchronous jobs, a partner search request and a download
 * of the user's party character models. The scene is marked ready to load once both jobs finish.
 * On start the controller reads the cached parameters once and builds helpers from the partner
 * response. It then creates the departure ticket with its view model and command, plus an
 * edit-info view model and command, and wires them into each child view. The current party is
 * selected only after the 3D model view finishes initializing.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Jackpot;
using Peldaria;
using Jalvezo;
using Jalvezo.Common;
using Daughters;

public class QuestDepartureSceneParams : BaseSceneController.BaseParams
{
    public QuestDepartureSceneParams(int areaId, int stagedId, DifficultyCode difficulty)
    {
        AreaId = areaId;
        StageId = stagedId;
        Difficulty = difficulty;
    }

    public int AreaId { get; set; }
    public int StageId { get; set; }
    public DifficultyCode Difficulty { get; set; }
}

public class QuestDepartureSoloSceneController : BaseSceneController
{
    /// <summary>
    /// Key shared by SceneLoadEvent, which stores the parameters, and GetSceneParam, which reads
    /// and removes them.
    /// </summary>
    static readonly string SceneParamsCacheKey = typeof(QuestDepartureSoloSceneController).ToString();
    public static void SceneLoadEvent(BaseParams args)
    {
        // Arguments of any other type become null through the as cast and are cached as null.
        var param = args as QuestDepartureSceneParams;
        ApplicationCache.Instance.Set(SceneParamsCacheKey, param);

        // The count of 2 matches the two jobs below, each of which calls FinishAsyncProcess once.
        var observer = new AsyncProcessObserver
        (
            processCompleted: () => SceneManager.IsReadyLoad = true,
            asyncProcessCount: 2
        );

        // パートナー選択情報
        ApiRequest.Call<QuestPartnerSearchResponse>
        (
            null,
            _ => observer.FinishAsyncProcess(),
            null
        );

        // 編成モデルの先行DL
        DownloadCharacterModels(observer.FinishAsyncProcess);
    }

    public static QuestDepartureSceneParams CreateParams(int areaId, int stageId, DifficultyCode difficulty)
    {
        return new QuestDepartureSceneParams
        (
            areaId: areaId,
            stagedId: stageId,
            difficulty: difficulty
        );
    }

    /// <summary>
    /// Queues bundle loads for the character models of every party the user has, then starts the
    /// download and calls callback when it completes.
    /// </summary>
    static void DownloadCharacterModels(System.Action callback)
    {
        var sequence = LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.QuestDeparture, true);

        var cmInfos = CharacterModelInfo.GetModelInfo(User.Instance.Parties);
        sequence.AddLoadItems
        (
            LoadItemHelper.GetCharacterModelLoadItems
            (
                ResourceFormat.Bundle,
                cmInfos
            )
        );

        sequence.OnDownloadCompleted = callback;
        sequence.ExecDownload();
    }

    QuestDepartureViewManager viewManager;

    [SerializeField] QuestDepartureHelperListView helpersView;
    [SerializeField] QuestDepartureSoloPartyView partiesView;
    [SerializeField] QuestDepartureBackBtnView backBtnView;
    [SerializeField] DepartureBottomEditView bottomEditView;
    [SerializeField] StageRecommendTypeView recommendTypeView;
    [SerializeField] QuestStageBgView bgView;
    [SerializeField] QuestDepartureParties3DView modelView;
    [SerializeField] GameObject mask;

    DepartureTicketCommand ticketCommand;
    System.Action onFinishedModal;

    /// <summary>
    /// Removing the entry right after reading it means each load's parameters are consumed once.
    /// </summary>
    QuestDepartureSceneParams GetSceneParam()
    {
        var sceneParam = ApplicationCache.Instance.Get<QuestDepartureSceneParams>(SceneParamsCacheKey);
        ApplicationCache.Instance.Remove(SceneParamsCacheKey);
        return sceneParam;
    }

    IEnumerable<Helper> CreateHelper(QuestPartnerSearchResponse response)
    {
        // Supporters and friends are each ordered by most recent login, while partners keep their
        // response order.
        var supporters = response.dummy_persons.Select(supporter => new Helper(supporter, Helper.RelationType.Supporter)).OrderByDescending(helper => helper.LastLoginAt);
        var friends = response.friends.Select(friend => new Helper(friend, Helper.RelationType.Friend)).OrderByDescending(helper => helper.LastLoginAt);
        var partners = response.partners.Select(adventurer => new Helper(adventurer, Helper.RelationType.Adventurer));

        // Union keeps supporters first, then friends, then partners, and drops any helper equal to
        // one already yielded under Helper's equality.
        var helpers = supporters.Union(friends).Union(partners);
        return helpers;
    }

    protected override void OnAwake()
    {
        IsShowHeader = true;
        IsShowFooter = true;
    }

    protected override void OnStart()
    {
        // This must be the first read of the cached parameters, since GetSceneParam removes them.
        var sceneParam = GetSceneParam();

        var response = ApiResponseHelper.GetResponseInstance<QuestPartnerSearchResponse>();
        var helpers = CreateHelper(response);

        var contents = DepartureTicketService.CreateBoostContents();

        var parties = User.Instance.Parties;
        var haveStone = User.Instance.PersonInfo.stone;

        // チケットの生成
        var ticket = new QuestDepartureTicket
        (
            areaId: sceneParam.AreaId,
            stageId: sceneParam.StageId,
            difficulty: sceneParam.Difficulty,
            offerComment: string.Empty,
            isMulti: false,
            contents: contents
        );

        // チケットViewModel生成
        var ticketVM = new DepartureTicketViewModel(ticket);
        ticketCommand = new DepartureTicketCommand(ticketVM);

        // 編成UI用ViewModel生成
        var editInfo = new DepartureEditInfo();
        var editInfoVM = new EditInfoViewModel(editInfo);
        var editInfoCommand = new EditInfoCommand(editInfoVM, ticketCommand);

        // モーダル処理
        System.Action closeModalCallback = () =>
        {
            // Both close callbacks only arm onFinishedModal. The changed toast opens later, from
            // OnEndFadeModal, once the modal fade has ended.
            onFinishedModal = () => editInfoCommand.OpenChangedToast();
        };

        helpersView.Initialize(helpers, ticketCommand);
        partiesView.Initialize(ticketCommand, ticketVM, sceneParam);
        backBtnView.Initialize(ticketCommand, ticketVM);
        bottomEditView.Initialize(partiesView.EditBottomPopupSize, editInfoVM, editInfoCommand, closeModalCallback, closeModalCallback);
        recommendTypeView.Initialize(sceneParam.AreaId, sceneParam.StageId, sceneParam.Difficulty);
        bgView.Initialize(sceneParam.AreaId, sceneParam.StageId, () => SceneManager.IsReadyFadeIn = true);
        // The completion callback creates the view manager and selects the user's current party
        // page, so both happen only after the model view has initialized.
        modelView.Initialize(editInfoVM, editInfoCommand, ticketCommand, ticketVM, parties, partiesView.ModelShowcases, () =>
        {
            viewManager = new QuestDepartureViewManager(helpersView, partiesView, modelView, recommendTypeView, mask, ticketVM);
            ticketCommand.UpdateParty(User.Instance.PersonInfo.CurrentParty.page_id);
        });
    }

    /// <summary>
    /// Runs the pending toast action at most once and then clears it, so a later fade without a new
    /// modal close does nothing.
    /// </summary>
    protected override void OnEndFadeModal()
    {
        if (onFinishedModal != null)
        {
            onFinishedModal();
            onFinishedModal = null;
        }
    }

    protected override void OnResumeModal()
    {
        var parties = User.Instance.Parties;
        // Keeps the page shown before the modal. The models are then realigned to the re-read
        // User.Instance.Parties, and that page is selected again before the fade-in is allowed.
        var currentPartyNo = ticketCommand.GetCloneParty().page_id;

        modelView.RealignmentModels
        (
            parties,
            () =>
            {
                ticketCommand.UpdateParty(currentPartyNo);
                SceneManager.IsReadyFadeIn = true;
            }
        );

        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.Common.PlayQuestMap);
    }

    /// <summary>
    /// The back key closes the bottom edit popup when it is open, and only otherwise acts as the
    /// back button.
    /// </summary>
    protected override void OnEscape()
    {
        if (bottomEditView.IsOpen)
        {
            bottomEditView.OnCloseBtn();
        }
        else
        {
            backBtnView.OnBackBtn();
        }
    }

    protected override void OnEndFade()
    {
        TutorialController.Instance.StartTutorial(Peldaria.TutorialScreenPhase.quest_1_1);
    }
}
