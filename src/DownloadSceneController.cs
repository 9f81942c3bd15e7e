/*
 * Prepares and runs a download screen in two stages. The static SceneLoadEvent runs before the
 * scene loads. It caches the parameters, builds the file list for the phase and checks what
 * ResourceManager.CleanupDownloadList returns. From that it skips the screen, downloads
 * prerequisite files first, or caches the remaining bundle list and marks the load ready. When the
 * scene instance wakes, OnAwake reads and removes the cached parameters and loads tips. It then
 * starts the download at once, or for the tutorial hands StartDownload to the movie controller.
 * OnCompleteDownload sets a flag that OnUpdate polls, and the screen moves on once no fade or
 * movie is running.
 */
using Jackpot;
using Jalvezo.Common;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DL画面制御クラス
/// </summary>
public class DownloadSceneController : BaseSceneController
{
    /// <summary>
    /// シーンの用途
    /// </summary>
    public enum ScenePhase
    {
        /// <summary>
        /// 初回DL
        /// </summary>
        Tutorial,
        /// <summary>
        /// アップデート
        /// </summary>
        Update,
        /// <summary>
        /// ステージの解放に依存
        /// </summary>
        StageDepended,
        /// <summary>
        /// 全部
        /// </summary>
        All,
    }

    /// <summary>
    /// DL画面シーンパラメータ
    /// </summary>
    public class DownloadSceneParams : BaseSceneController.BaseParams
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="phase">シーンの用途</param>
        /// <param name="areaId">500番台使用時の AreaId</param>
        public DownloadSceneParams(ScenePhase phase, int areaId)
        {
            Phase = phase;
            AreaId = areaId;
        }

        /// <summary>シーンの用途</summary>
        public ScenePhase Phase { get; private set; }

        /// <summary>500番台使用時の AreaId</summary>
        public int AreaId { get; private set; }
    }

    /// <summary>DL画面シーンパラメータを localStorage へ保存する際のキー</summary>
    private static readonly string CacheKey = typeof(DownloadSceneParams).ToString();

    /// <summary>DLリストを localStorage へ保存する際のキー</summary>
    private static readonly string DownloadListCacheCacheKey = typeof(DownloadListCache).ToString();

    /// <summary>DL進捗率を表示するコンポーネント</summary>
    [SerializeField, ObjectLabel("プログレスの表示制御コンポーネント", typeof(DownloadProgressController))]
    private DownloadProgressController progressController;

    /// <summary>DL中に表示するアニメーションを表示/制御するコンポーネント</summary>
    [SerializeField, ObjectLabel("DL中アニメーションの表示制御コンポーネント", typeof(DownloadMovieController))]
    private DownloadMovieController movieController;

    /// <summary>DL中に表示する Tips を表示/制御するコンポーネント</summary>
    [SerializeField, ObjectLabel("Tipsリスト", typeof(TipsListView))]
    private TipsListView tispListView;

    /// <summary>
    /// スキップボタンのオブジェクト
    /// </summary>
    [SerializeField, ObjectLabel("スキップボタン", typeof(GameObject))]
    private GameObject skipButton;

    /// <summary>現在のシーンの用途</summary>
    private ScenePhase phase;

    /// <summary>500番台使用時の AreaId</summary>
    private int areaId;

    /// <summary>チュートリアルシーンか</summary>
    private bool IsTutorial
    {
        get
        {
            return this.phase == ScenePhase.Tutorial;
        }
    }

    /// <summary>DL が完了したか</summary>
    public bool IsCompleteDownload { get; private set; }

    /// <summary>DL画面シーンパラメータを作る</summary>
    /// <param name="type">シーンの用途</param>
    /// <param name="areaId">500番台使用時の AreaId</param>
    /// <returns>DL画面シーンパラメータ</returns>
    public static DownloadSceneParams CreateParams(ScenePhase type, int areaId = 0)
    {
        // areaId defaults to 0; in this class it is only read for file lookup by the StageDepended
        // phase, and it is otherwise just carried along so Retry can rebuild the same parameters.
        return new DownloadSceneParams(type, areaId);
    }

    /// <summary>シーン読み込み時に呼ばれるメソッド</summary>
    /// <param name="param">DL画面シーンパラメータ</param>
    public static void SceneLoadEvent(BaseSceneController.BaseParams param)
    {
        // The argument must be a DownloadSceneParams, because Phase is read from the cast result
        // below without a null check.
        var sceneParams = param as DownloadSceneParams;

        // localStrage へDL画面シーンパラメータを保存しておく
        ApplicationCache.Instance.Set(CacheKey, sceneParams);

        // Each phase builds its own file list. A value outside these four cases runs no branch, so
        // nothing here sets SceneManager.IsReadyLoad.
        switch (sceneParams.Phase)
        {
            case ScenePhase.Tutorial:
                ProcessLoadBeforeTutorial();
                break;
            case ScenePhase.Update:
                ProcessLoadUpdate();
                break;
            case ScenePhase.StageDepended:
                ProcessLoadStageDepended(sceneParams);
                break;
            case ScenePhase.All:
                ProcessLoadAll();
                break;
        }
    }

    /// <summary>スキップボタンが押されたときに呼ばれるメソッド</summary>
    public void OnClickSkip()
    {
        // The skip button is only activated by OnCompleteDownload while the movie is still
        // playing, so skipping stops the movie and leaves at once instead of waiting for OnUpdate.
        movieController.SkipMovie();
        GoNextScene();
    }

    /// <summary>チュートリアルシーンのシーン読み込み前の処理</summary>
    private static void ProcessLoadBeforeTutorial()
    {
        // Prerequisite files must be present before the tutorial list is built, which is why this
        // step runs first and chains into ProcessLoadTutorial.
        var files = DownloadCommand.GetBeforeDownloadFiles();
        var remainFiles = ResourceManager.CleanupDownloadList(files);

        if (remainFiles.Count == 0)
        {
            ProcessLoadTutorial();
        }
        else
        {
            // The full list, not remainFiles, is passed. ProcessLoadTutorial continues the chain
            // on success, this method is passed again so a retry repeats the check, and the lambda
            // returns to the title.
            DownloadCommand.DownloadFiles(files, ProcessLoadTutorial, ProcessLoadBeforeTutorial, () => SceneManager.GoBackTitle(), null, isShowProgress: true);
        }
    }

    /// <summary>アップデートシーンのシーン読み込み前の処理</summary>
    private static void ProcessLoadUpdate()
    {
        // Same pattern as the tutorial path, but success continues with ProcessLoadUpdatedFile so
        // files changed by the update are checked next.
        var files = DownloadCommand.GetBeforeUpdateFiles();
        var remainFiles = ResourceManager.CleanupDownloadList(files);

        // 残りのファイルが無ければ、DL で更新されたファイルの処理のみ行う
        if (remainFiles.Count == 0)
        {
            ProcessLoadUpdatedFile();
        }
        else
        {
            DownloadCommand.DownloadFiles(files, ProcessLoadUpdatedFile, ProcessLoadUpdate, () => SceneManager.GoBackTitle(), null, isShowProgress: true);
        }
    }

    /// <summary>ステージを依存するシーンのシーン読み込み前の処理</summary>
    /// <param name="sceneParam">DL画面シーンパラメータ</param>
    private static void ProcessLoadStageDepended(DownloadSceneParams sceneParam)
    {
        // The file set depends on the area stored in the parameters; the remaining files, not the
        // full list, are what LoadScene caches.
        var files = DownloadCommand.GetQuestAreaFiles(sceneParam.AreaId);
        var remainFiles = ResourceManager.CleanupDownloadList(files);

        if (remainFiles.Count == 0)
        {
            // 家のチェックで DL 済みだったら、DL 画面へ行かずにすぐにクエストマップシーンへ遷移する
            DownloadCommand.GotoQuestMap();
        }
        else
        {
            // 家のチェックで DL されていないファイルのみ有れば、読み込みへ行く
            LoadScene(remainFiles);
        }
    }

    /// <summary>全削除のシーンのシーン読み込み前の処理</summary>
    private static void ProcessLoadAll()
    {
        var files = DownloadCommand.GetAllFiles();
        var remainFiles = ResourceManager.CleanupDownloadList(files);

        if (remainFiles.Count == 0)
        {
            // すでにDL済みならトーストを表示して、シーンを切り替えない
            Toast.Open(Peldaria.Localizer.Translate(DictionaryKeys.Setting.AllDownloaded));
            // Unlike the other branches, no DownloadListCache is stored here. The ready flags are
            // still raised after LoadCancel so SceneManager is not left waiting on this load.
            SceneManager.LoadCancel();
            SceneManager.IsReadyLoad = true;
            SceneManager.IsReadyFadeIn = true;
        }
        else
        {
            LoadScene(remainFiles);
        }
    }

    /// <summary>DLで更新されたファイルのシーン読み込み前の処理</summary>
    private static void ProcessLoadUpdatedFile()
    {
        // This runs only after the pre-update files are in place, either directly or as the
        // completion step of ProcessLoadUpdate.
        var files = DownloadCommand.GetUpdatedFiles();
        var remainFiles = ResourceManager.CleanupDownloadList(files);

        // 家のチェックで DL 済みだったら、DL 画面へ行かずにすぐに次のシーンへ遷移する
        if (remainFiles.Count == 0)
        {
            DownloadCommand.GotoNextSceneTypeUpdate();
        }
        else
        {
            // 家のチェックで DL されていないファイルのみ有れば、読み込みへ行く
            LoadScene(remainFiles);
        }
    }

    /// <summary>チュートリアルのシーン読み込み前の処理</summary>
    private static void ProcessLoadTutorial()
    {
        // When nothing remains, LoadScene caches no list, so StartDownload finds no cache and
        // completes at once while the tutorial movie still plays.
        var files = DownloadCommand.GetTutorialFiles();
        var remainFiles = ResourceManager.CleanupDownloadList(files);

        // チュートリアルのDLが済んでなくても、いったん DL 画面へは行くので検査は不要
        LoadScene(remainFiles);
    }

    /// <summary>シーン読み込み</summary>
    /// <param name="bundles">DLするバンドルのリスト</param>
    private static void LoadScene(ICollection<string> bundles)
    {
        // An empty collection stores nothing. For example, with 0 remaining bundles the later Get
        // in StartDownload returns null and the screen goes straight to OnCompleteDownload.
        if (bundles.Count != 0)
        {
            ApplicationCache.Instance.Set(DownloadListCacheCacheKey, new DownloadListCache(bundles));
        }

        // Setting this tells SceneManager that the pre-load work is done; it is set whether or not
        // a list was cached.
        SceneManager.IsReadyLoad = true;
    }

    /// <summary>DLを開始する</summary>
    private void StartDownload()
    {
        // The list is read and then removed, so each cached list drives exactly one download; a
        // retry rebuilds it through SceneLoadEvent.
        var isTutorial = this.IsTutorial;
        var cache = ApplicationCache.Instance.Get<DownloadListCache>(DownloadListCacheCacheKey);
        ApplicationCache.Instance.Remove(DownloadListCacheCacheKey);
        if (cache != null)
        {
            // Failures return to the title scene, and Retry reloads this scene with the same
            // phase and AreaId.
            DownloadCommand.DownloadFiles(cache.DownloadFiles, OnCompleteDownload, Retry, () => SceneManager.GotoScene(SceneName.Title), progressController.ProgressUpdate, isTutorial);
        }
        else
        {
            // With no cached list there is nothing to fetch, so completion is signalled directly
            // and OnUpdate handles the transition.
            this.OnCompleteDownload();
        }
    }

    /// <summary>DLが完了したときに呼ばれるメソッド</summary>
    private void OnCompleteDownload()
    {
        this.IsCompleteDownload = true;
        // MaxValue is 1, so the progress bar shows full and the label shows 100 on the progress
        // controller's next Update, whatever the last byte counts were.
        this.progressController.Value = DownloadProgressController.MaxValue;
        if (this.movieController.HasPlaying)
        {
            // OnUpdate waits while the movie plays, so this button is the only way to leave early
            // after the download has finished.
            skipButton.SetActive(true);
        }
    }

    /// <summary>DLをリトライするメソッド</summary>
    private void Retry()
    {
        // The prologue BGM is stopped before the reload; reloading runs SceneLoadEvent again,
        // which recomputes the remaining files for the same phase and AreaId.
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.StopPrologue2);
        SceneManager.GotoScene(SceneName.Download, CreateParams(this.phase, this.areaId));
    }

    /// <summary>次のシーンへ遷移する</summary>
    private void GoNextScene()
    {
        // StageDepended has no case of its own and falls to default, which goes to the quest map
        // like the tutorial but leaves the BGM playing.
        switch (this.phase)
        {
            case ScenePhase.Tutorial:
                SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap);
                SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.StopPrologue2);
                break;
            case ScenePhase.Update:
                DownloadCommand.GotoNextSceneTypeUpdate();
                break;
            case ScenePhase.All:
                SceneManager.GotoSceneWithMenuSet(SceneName.Settings);
                break;
            default:

                SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap);
                break;
        }
    }

    /// <summary>初回フレーム実行前の処理</summary>
    protected override void OnAwake()
    {
        this.IsShowFooter = false;
        this.IsShowHeader = false;
        this.IsCompleteDownload = false;

        // シーン読み込み時に localStorage 保存した DL画面シーンパラメータを取り出す
        var sceneParams = ApplicationCache.Instance.Get<DownloadSceneParams>(CacheKey);
        // Removing the entry means the parameters are used once; OnAwake relies on SceneLoadEvent
        // having set them, as sceneParams is used without a null check.
        ApplicationCache.Instance.Remove(CacheKey);

        this.phase = sceneParams.Phase;
        this.areaId = sceneParams.AreaId;

        // Tipsの表示Masterを読み込み
        var seq = LoadSequence.Create(Daughters.LifeTimeEnum.OnLevelChange, Daughters.CategoryEnum.Download, false);
        // The tips master set depends on the phase. OnLoadFinished is assigned below before
        // ExecLoad is called directly or handed to the movie controller, so fade-in waits for the
        // masters.
        this.tispListView.Initialize(DownloadCommand.LoadTipsMasters(phase), seq);

        // Masterの読み込み完了コールバック
        seq.OnLoadFinished = () => SceneManager.IsReadyFadeIn = true;

        // 読み込みチュートリアルシーンか否かで分岐
        if (this.IsTutorial)
        {
            // チュートリアルだった場合は映像を流す
            movieController.Init(seq.ExecLoad, StartDownload);
            // The movie controller receives ExecLoad and StartDownload as its callbacks, so on the
            // tutorial path it decides when loading and downloading begin; playback itself starts
            // in OnEndFade.
            movieController.LoadMovie();
        }
        else
        {
            // 通常のDLなら映像がないので即座に読み込み開始+DLを開始
            this.movieController.gameObject.SetActive(false);
            // Without a movie, the master load and the download start together in the same frame.
            seq.ExecLoad();
            this.StartDownload();
        }
    }

    /// <summary>初回OnEnable時に実行される処理</summary>
    protected override void OnEnabled()
    {
        // スリープを抑止
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>Update()中に呼ばれる処理</summary>
    protected override void OnUpdate()
    {
        // DLが終わったら、次のシーンへ遷移する
        if (this.IsCompleteDownload && !FadeManager.Instance.IsFade && !movieController.HasPlaying)
        {
            // Waiting until no fade is running and no movie is playing keeps the transition from
            // starting mid-fade or over the tutorial movie.
            this.GoNextScene();

            // シーンを切り替えたので次も要らない
            this.IsCompleteDownload = false;
        }
    }

    /// <summary>OnEnableで開始するフェードインが終了時に実行される処理</summary>
    protected override void OnEndFade()
    {
        if (IsTutorial)
        {
            // Playback waits until the fade-in has ended, and only the tutorial phase has a movie.
            this.movieController.PlayMovie();
        }
    }

    /// <summary>OnDisableで最初に実行される処理</summary>
    protected override void OnDisabled()
    {
        // スリープを再開
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }


    /// <summary>DL済みのファイルリストを localStorage へ保存するための class</summary>
    public class DownloadListCache
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="downloadFiles">DL済みのファイルリスト</param>
        public DownloadListCache(ICollection<string> downloadFiles)
        {
            // Despite the summary wording, LoadScene passes in the bundles still to be downloaded,
            // and StartDownload hands them to DownloadCommand.DownloadFiles.
            this.DownloadFiles = downloadFiles;
        }

        /// <summary>DL済みのファイルリスト</summary>
        public ICollection<string> DownloadFiles { get; private set; }
    }

}
