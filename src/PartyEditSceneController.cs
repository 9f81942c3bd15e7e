/*
 * Runs the party edit screen as a modal scene. SceneLoadEvent must run before the scene wakes,
 * because OnAwake calls Init, which reads SceneParam. Init builds a fresh view model and command,
 * hands them to the view and controller, and then sets up the command with the parameters and the
 * thumbnail pager. OnStart finishes setup through the command. A job chosen elsewhere comes back
 * through ApplicationCache under a key private to this class; OnResumeModal applies it and removes
 * it.
 */
using Jackpot;
using Peldaria;
using System;

[Serializable]
public class PartyEditSceneController : ModalSceneController
{
    public static PartyEditSceneController Instance { get; private set; }
    public static PartyEditSceneParams SceneParam { get; private set; }

    [UnityEngine.SerializeField]
    private PartyEditView view;
    [UnityEngine.SerializeField]
    private PartyEditController controller;
    [UnityEngine.SerializeField]
    private ItemListPageController thumbnailListPageController;
    [UnityEngine.SerializeField]
    private ItemListPageController compareItemListPageController;

    private PartyEditCommand command;
    private PartyEditViewModel viewModel;

    //シーンに一度に表示できるキャラ数
    public static readonly int ListItemMaxCount = 20;

    /// <summary>
    /// The key is built from this type's name so the cached job cannot share a slot with other
    /// scenes' cache entries.
    /// </summary>
    private static readonly string CacheKeyJobData = "JobCache" + typeof(PartyEditSceneController).ToString();

    public static void SceneLoadEvent(BaseSceneController.BaseParams param)
    {
        SceneManager.IsReadyLoad = true;
        // The cast yields null when the parameters are of another type, and Init would then throw
        // on SceneParam.OnChangedCharacter.
        SceneParam = param as PartyEditSceneParams;
    }

    public static void LoadEventEnd()
    {
        SceneManager.IsReadyFadeIn = true;
    }


    public static PartyEditSceneParams CreateParams(PersonCharacter selectedCharacter, PersonBattleParty selectedParty, Action onChangedCharacter)
    {
        return new PartyEditSceneParams(selectedCharacter, selectedParty, onChangedCharacter);
    }

    public static void SetApplicationCacheJobData(Job job)
    {
        ApplicationCache.Instance.Set(CacheKeyJobData, job);
    }

    protected override void OnEscape()
    {
        // While comparing, back cancels the comparison instead of closing the modal.
        if (viewModel.State.Value == PartyEditEnum.PartyEditState.Compare)
        {
            command.SelectCancel();
        }
        else
        {
            CloseModal();
        }
    }

    // 初期化
    private void Init()
    {
        viewModel = new PartyEditViewModel();
        command = new PartyEditCommand(viewModel, SceneParam.OnChangedCharacter);

        view.Init(command);
        controller.Init(viewModel, view);
        // The command is set up only after the view and controller have received their references.
        command.Setup(SceneParam, thumbnailListPageController);

        int maxLen = 2;
        // The compare pager is given 2 and 1 and reports page changes to the command.
        compareItemListPageController.Init(maxLen, 1, command.OnComparePageChange);
    }

    #region Event
    protected override void OnResumeModal()
    {
        if (ApplicationCache.Instance.Contains(CacheKeyJobData))
        {
            Job job = ApplicationCache.Instance.Get<Job>(CacheKeyJobData);
            // The entry is removed right after it is read, so a later resume cannot apply the same
            // job a second time.
            ApplicationCache.Instance.Remove(CacheKeyJobData);

            command.UpdateToCharacterJob(job);
        }

        // Fade-in is allowed on every resume, whether or not a job was cached.
        SceneManager.IsReadyFadeIn = true;
    }

    protected override void OnAwake()
    {
        IsShowHeader = false;

        Instance = this;

        Init();
    }

    protected override void OnDestroyed()
    {
        // Both statics are cleared so nothing reads a destroyed controller or stale parameters.
        Instance = null;
        SceneParam = null;
    }

    protected override void OnStart()
    {
        command.InitCompletion();
    }

    #endregion

    public class PartyEditSceneParams : BaseSceneController.BaseParams
    {
        public PartyEditSceneParams(PersonCharacter selectedCharacter, PersonBattleParty selectedParty, Action onChangedCharacter)
        {
            SelectedParty = selectedParty;
            SelectedCharacter = selectedCharacter;
            OnChangedCharacter = onChangedCharacter;
        }

        // 選択中パーティ
        public PersonBattleParty SelectedParty { get; private set; }

        // 選択中キャラクター
        public PersonCharacter SelectedCharacter { get; private set; }

        // キャラクターが変わったら呼ばれる処理
        public Action OnChangedCharacter { get; private set; }
    }
}
