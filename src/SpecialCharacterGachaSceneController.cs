/*
 * Drives the special character gacha screen from scene load to exit. SceneLoadEvent runs as the
 * load event, before the lifecycle callbacks. It builds a model id to gender map and caches it
 * with the gacha list in ApplicationCache under SpecialGachaResponseKey. It then downloads the
 * feature characters' assets and marks the scene ready to load. OnAwake reads that cached
 * GachaParams to build the view model and command, and OnStart pools the models, then fills the
 * view and allows fade-in.
 */
using System.Collections.Generic;
using Daughters;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using System.Linq;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// ひとひねりガチャ画面のシーンコントローラ
/// </summary>
public class SpecialCharacterGachaSceneController : BaseSceneController
{
	/// <summary>
	/// ガチャコンボエフェクトのレスポンスキー
	/// </summary>
    public static readonly string SpecialGachaResponseKey = "SpecialGachaResponseKey";

    //==========================================================================
    // Public Property
    //==========================================================================
    /// <summary>
    /// ViewModel Property
    /// </summary>
    public SpecialCharacterGachaViewModel ViewModel { get; private set; }

    /// <summary>
    /// Command Property
    /// </summary>
    public SpecialCharacterGachaCommand Command { get; private set; }

    [SerializeField] private SpecialCharacterGachaViewController viewController;

    //==========================================================================
    // Scene Lifecycle LoadEvent ※ Order of Executionより先に実行される
    //==========================================================================
    /// <summary>
    /// シーン読み込み後に実行される。
    /// リクエストのレスポンスの内容を判定して、ビューとのバインディングを行うように指示を出す。
    /// シーンの初回表示はここから始まる。
    /// </summary>
    public static void SceneLoadEvent(BaseParams args)
    {
        // Note：ここで取得するとき、MasterはNicoマスターからRefや、バランス調整用マスターへ移行している
        // 取得し忘れがないように注意
        Dictionary<int, Gender> genderMap;
        using (CharacterModelMasterConnection c = new CharacterModelMasterConnection())
        {
            // ToDictionary throws if two master rows share an id, and later genderMap[model_id]
            // lookups throw if a feature character's model id has no row.
            genderMap = c.GetAll().ToDictionary(m => m.id, m => m.gender);
        }

        // The as cast gives null for any other BaseParams type, and the next line dereferences it,
        // so callers must pass a GachaTopInfoParam.
        var gachaParam = args as GachaSelectSceneController.GachaTopInfoParam;
        // This entry must be set here, before OnAwake, which reads it back to build the view
        // model.
        ApplicationCache.Instance.Set(SpecialGachaResponseKey, new GachaParams(gachaParam.GachaList, genderMap));

        // ビューモデルとレスポンスオブジェクトをフィッティングする
        var speacialGacha = gachaParam.GachaList.FirstOrDefault(i => i.master.gacha_type == GachaType.special_character);
        // FirstOrDefault yields null when no entry is special_character, and .master then throws,
        // so the list must contain one such gacha.
        var infoList =
             speacialGacha.master.feature.characters.Select(c => new CharacterModelInfo(genderMap[c.master.model_id], c.master.model_id, c.job_m.id, false)).ToList();

        var jobMasters = speacialGacha.master.feature.characters.Select(c => c.CharaJobMaster).ToList();
        // Find and FirstOrDefault both return the first special_character entry, so this is the
        // same master. IsReadyLoad is set only from the finish callback, after every download
        // completes.
        DownloadAssets(infoList, jobMasters, gachaParam.GachaList.Find(m => m.master.gacha_type == GachaType.special_character).master, () =>  SceneManager.IsReadyLoad = true);
    }

    /// <summary>
    /// Queues four groups into one sequence: character models, each job master's whole_image as a
    /// 2D texture, the banner and the background. These are the bundle textures OnStart later
    /// loads.
    /// </summary>
    public static void DownloadAssets(List<CharacterModelInfo> infoList, List<CharacterJobModelMaster> charaJobMasters,GachaMaster master, System.Action callback = null)
    {
        var sequence = LoadSequence.Create(LifeTimeEnum.OnLevelChange, CategoryEnum.Gacha, true);
        // The callback is attached before ExecDownload so it cannot miss the finish event.
        sequence.OnLoadFinished = callback;
        sequence.AddLoadItems(LoadItemHelper.GetCharacterModelLoadItems(ResourceFormat.Bundle, infoList, null, true, -1, -1, null, null, true));
        sequence.AddLoadItems(charaJobMasters.Select(m => (ILoadItem)new Character2DTextureLoadItem(ResourceFormat.Bundle, m.whole_image, null, null)).ToList());
        // The banner is fetched as a quest map texture, matching the GetQuestMapTexturePath lookup
        // in OnStart.
        sequence.AddLoadItem(new QuestMapTextureLoadItem(ResourceFormat.Bundle, master.banner_img, null, null));
        sequence.AddLoadItem(new BackgroundTextureLoadItem(ResourceFormat.Bundle, master.background_img, null, null));
        sequence.ExecDownload();
    }

    // エフェクトの開始　※ ビューが発行
    /// <summary>
    /// ガチャをまわすときに利用。演出を開始する
    /// </summary>
    /// <param name="isBulk"></param>
    public void BeginGachaEffect(bool isBulk)
    {
        // A bulk draw opens the multiple effect modal. Any other draw opens the single effect
        // modal.
        if (isBulk)
        {
            SceneManager.OpenModalScene(SceneName.CharacterGachaMultipleEffect, null);
        }
        else
        {
            SceneManager.OpenModalScene(SceneName.CharacterGachaSingleEffect, null);
        }
    }

    //==========================================================================
    // コールバック関数群
    //==========================================================================

    /// <summary>
    /// (Method) シーンスタートのタイミングで呼ばれます。
    /// </summary>
    protected override void OnAwake()
    {
		SceneManager.ShowMenuSet(true, true, false);

		// Controller初期化と渡すView依存のViewModelクラスを画面ごとに作る
		var ret = ApplicationCache.Instance.Get<GachaParams>(SpecialGachaResponseKey);
        // This clears the cached GachaIndexResponse under its type-name key, while the
        // SpecialGachaResponseKey entry stays cached.
        ApplicationCache.Instance.Remove(typeof(GachaIndexResponse).ToString());
        ViewModel = new SpecialCharacterGachaViewModel(ret.GachaTopInfoList, ret.GenderMap);
        Command = new SpecialCharacterGachaCommand(this, ViewModel);
        // Called only after Command exists, since it acts on the view model through the command.
        Command.SetDefaultCharacterGachaId();

		SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayGacha);
	}

    protected override void OnStart()
    {
        // Viewの表示
        viewController.gameObject.SetActive(true);

        // Models are loaded again into the Short-lived Gacha pool. The view is initialized only
        // inside the completion callback, once they are ready.
        CharacterModelPoolManager.Instance.LoadModels(ViewModel.ActiveFeatureCharacters.Select(c =>
            new CharacterModelInfo(ViewModel.GenderMap[c.master.model_id], c.master.model_id, c.job_m.id, false)).ToList(), LifeTimeEnum.Short, CategoryEnum.Gacha, () =>
            {
                viewController.Initialize(ViewModel);
                viewController.InitializeTopView(true);
                var specialGachaTopInfo = ViewModel.ActiveGachaTopInfo.master;

                // Both textures load from the bundles downloaded in DownloadAssets, with the
                // OnLevelChange lifetime.
                viewController.SetEventBackgroundTexture(TextureLoader.Load(
                    TextureFileSystem.GetBackgroundTexturePath(ResourceFormat.Bundle, specialGachaTopInfo.background_img), LifeTimeEnum.OnLevelChange, CategoryEnum.Texture, null, null));

                viewController.SetEventBannerButtonTexture(
                    TextureLoader.Load(
                        TextureFileSystem.GetQuestMapTexturePath(ResourceFormat.Bundle, specialGachaTopInfo.banner_img), LifeTimeEnum.OnLevelChange, CategoryEnum.Texture, null, null));


                // Fade-in is allowed only after the view and textures are set, so the screen never
                // fades in half-built.
                SceneManager.IsReadyFadeIn = true;
            }, true, false);
    }

	/// <summary>
	/// 他のシーンからこのシーンに戻ったとき(モーダルが解除されたとき)に呼び出す
	/// </summary>
	protected override void OnResumeModal()
	{
		// 視点用バナーの再抽選。
		viewController.InitializeTopView(false);

		// On modal return the view already exists, so fade-in is allowed right after the banner
		// redraw.
		SceneManager.IsReadyFadeIn = true;
	}

    /// <summary>
    /// フェードインが完了したとき、必要な処理を行う。
    /// </summary>
    protected override void OnEndFade()
	{
        // The gacha tutorial waits until the fade has ended, so it appears over a visible screen.
        TutorialController.Instance.StartTutorial(TutorialType.gacha, null);
	}

    /// <summary>
    /// (Method) エスケープキーを押したら呼ばれます。
    /// </summary>
    protected override void OnEscape()
	{
		SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap, null);
		SoundBankManager.UnloadSceneMove();
	}

    protected override void OnDestroyed()
    {
        // Coroutines stop and Gacha-category pooled models are cleared only when destruction comes
        // from a level load.
        if (Application.isLoadingLevel)
        {
            viewController.StopAllCoroutines();
            CharacterModelPoolManager.Instance.Clear(CategoryEnum.Gacha);
        }
    }

    /// <summary>
    /// レスポンスオブジェクトを保持するラッパークラス
    /// </summary>
    public class GachaParams : BaseParams
    {
        /// <summary>
        /// Holds the gacha list and gender map from SceneLoadEvent, carrying them through
        /// ApplicationCache to OnAwake.
        /// </summary>
        public GachaParams(List<GachaTopInfo> gachaTopInfoList, Dictionary<int, Gender> genderMap)
        {
            GachaTopInfoList = gachaTopInfoList;
            GenderMap = genderMap;
        }

        public List<GachaTopInfo> GachaTopInfoList { get; private set; }

        public Dictionary<int, Gender> GenderMap { get; private set; }

    }
}
