/*
 * Scene controller for the character gacha screen. Before the scene loads, the static
 * SceneLoadEvent builds a gender map from model master data and caches it with the gacha list in
 * ApplicationCache. It also starts downloading assets for the featured characters and marks the
 * scene ready once they finish. OnAwake takes that cache entry and removes it to build the view
 * model and command, so SceneLoadEvent has to run before every load. OnStart loads the active
 * featured models, then initializes the view and allows fade-in.
 */
using Daughters;
using Peldaria;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using UnityEngine;

/// <summary>
/// ガシャ
/// </summary>
public class CharacterGachaSceneController : BaseSceneController
{
    #region define

    /// <summary>
    /// Carries the gacha list and gender map from SceneLoadEvent to OnAwake through
    /// ApplicationCache.
    /// </summary>
    public class GachaParams : BaseParams
    {
        public GachaParams(List<GachaTopInfo> gachaTopInfoList, Dictionary<int, Gender> genderMap)
        {
            GachaTopInfoList = gachaTopInfoList;
            GenderMap = genderMap;
        }

        public List<GachaTopInfo> GachaTopInfoList { get; private set; }

        public Dictionary<int, Gender> GenderMap { get; private set; }
    }

    #endregion

    #region children

    [SerializeField]
    private CharacterGachaViewController viewController;

    #endregion children

    #region properties

    /// <summary>
    /// ガシャViewModel
    /// </summary>
    public GachaViewModel ViewModel { get; private set; }

    /// <summary>
    /// Command
    /// </summary>
    public CharacterGachaCommand Command { get; private set; }

    #endregion properties

    #region publicMethods
    /// <summary>
    /// SceneLoadEvent
    /// </summary>
    public static void SceneLoadEvent(BaseParams args)
    {
        // キャラ・ジョブの性別取得
        Dictionary<int, Gender> genderMap;
        using (var master = new CharacterModelMasterConnection())
        {
            // Keys are model master ids, which the lookups below index with each featured
            // character's model_id; ToDictionary throws on a duplicate id, and a lookup of a
            // missing id throws.
            genderMap = master.GetAll().ToDictionary(m => m.id, m => m.gender);
        }

        var caches = ApplicationCache.Instance;

        // ガシャ画面に渡すパラメータ
        var param = args as GachaSelectSceneController.GachaTopInfoParam;
        caches.Set(typeof(GachaIndexResponse).ToString(),
            new GachaParams(param.GachaList, genderMap));

        // リソースロード
        GachaTopInfo gachaInfo = param.GachaList.FirstOrDefault(i => i.master.gacha_type == GachaType.character);
        List<CharacterModelInfo> models = gachaInfo.master.feature.characters
            .Select(c => new CharacterModelInfo(genderMap[c.master.model_id], c.master.model_id, c.job_m.id, false))
            .ToList();

        List<CharacterJobModelMaster> jobMasterList = gachaInfo.master.feature.characters
                        .Select(c => c.CharaJobMaster)
                        .ToList();

        // The scene may load only after this download callback sets IsReadyLoad.
        CharacterGachaCommand.DownloadCharacterAssets(models, jobMasterList, () => SceneManager.IsReadyLoad = true);
    }

    /// <summary>
    /// ガシャ演出へ
    /// </summary>
    /// <param name="isBulk">複数回数ガシャ</param>
    public void BeginGachaEffect(bool isBulk)
    {
        // A bulk pull opens the multiple-result effect scene, and a single pull opens the
        // single-result one.
        if (isBulk)
        {
            SceneManager.OpenModalScene(SceneName.CharacterGachaMultipleEffect, null);
        }
        else
        {
            SceneManager.OpenModalScene(SceneName.CharacterGachaSingleEffect, null);
        }
    }

    #endregion publicMethods

    #region unity messages

    protected override void OnAwake()
    {
        SceneManager.ShowMenuSet(true, true, false);

        var caches = ApplicationCache.Instance;
        // The key matches the one in SceneLoadEvent; removing the entry means each scene entry
        // consumes fresh parameters.
        var param = caches.Get<GachaParams>(typeof(GachaIndexResponse).ToString());
        caches.Remove(typeof(GachaIndexResponse).ToString());

        this.ViewModel = new GachaViewModel(param.GachaTopInfoList, param.GenderMap);
        this.Command = new CharacterGachaCommand(this, this.ViewModel);

        // 前回の続きから表示する
        this.Command.SetDefaultCharacterGachaId();

        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.Common.PlayGacha);
    }

    protected override void OnStart()
    {
        this.viewController.gameObject.SetActive(true);
        // スペシャルガシャがあるかどうかで、スペシャルガシャ遷移ボタンを表示するかどうかをきめる
        this.viewController.SwitchDisplaySpecialGachaButton(ViewModel.GachaTopInfoList.Exists(g => g.master.gacha_type == GachaType.special_character));

        // 随時ロードに対応する
        CharacterModelPoolManager.Instance.LoadModels(
            ViewModel.ActiveFeatureCharacters.Select(c => new CharacterModelInfo(ViewModel.GenderMap[c.master.model_id], c.master.model_id, c.job_m.id, false)).ToList(),
            Daughters.LifeTimeEnum.Short,
            Daughters.CategoryEnum.Gacha,
            () =>
            {
                this.viewController.Initialize(ViewModel);
                this.viewController.InitializeTopView(true);
                SceneManager.IsReadyFadeIn = true;
            }, true, false);
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnDisabled()
    {
    }

    protected override void OnResumeModal()
    {
        // Returning from a modal reinitializes the top view with false rather than the true used
        // on first start, then allows fade-in again.
        this.viewController.InitializeTopView(false);
        SceneManager.IsReadyFadeIn = true;
    }

    protected override void OnEndFadeModal()
    {
    }

    protected override void OnEndFade()
    {
        // チュートリアル
        TutorialController.Instance.StartTutorial(new TutorialScreenPhase[]{ TutorialScreenPhase.tutorial_gacha });
        TutorialController.Instance.StartTutorial(TutorialType.gacha, null);
    }

    protected override void OnEscape()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap, null);
        SoundBankManager.UnloadSceneMove();
    }

    protected override void OnDestroyed()
    {
        // Coroutines are stopped and the gacha model pool cleared only when destruction comes from
        // a level load.
        if (Application.isLoadingLevel)
        {
            viewController.StopAllCoroutines();
            CharacterModelPoolManager.Instance.Clear(CategoryEnum.Gacha);
        }
    }
    #endregion
}
