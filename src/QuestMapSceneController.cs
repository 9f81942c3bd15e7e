/*
 * Controls the quest map scene from loading until the post-fade effects finish. The static
 * SceneLoadEvent runs before the scene exists: it downloads assets and requests area data,
 * sometimes requesting the login bonus first, and marks loading ready after both finish. OnStart
 * builds the map and UI views from the cached area response and lets the fade-in start once both
 * report back. After the fade, a name popup appears if needed, then the unlock event runs. A
 * callback chain follows: tutorial routing, the mission all-clear effect, the next border, the
 * login bonus, then the announcement. The static bonus flag carries the load-time decision into
 * that chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daughters;
using Jackpot;
using Tuple = Jackpot.Tuple;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// クエスト　マップシーンコントローラー
/// </summary>
public class QuestMapSceneController : BaseSceneController
{
    /// <summary>
    /// プレゼントBOX開いた後配布数を反映するためのキャッシュキー
    /// </summary>
    public static readonly string PresentCountCacheKey = "PresentCountCacheKey";

    /// <summary>
    /// オファー画面用パラメータを受け渡すためのキャッシュキー
    /// </summary>
    public static readonly string OfferSceneParamKey = "OfferSceneParamKey";

    // 3色チュートリアルを開始する篇ID
    private static readonly int SecondAreaIdForTutorial = 2;

    // ログインボーナスを受け取る権利があるならtrue
    private static bool isRightToReceiveBonus;

    [SerializeField]
    private QuestMapView mapView;

    [SerializeField]
    private GameObject mask;

    [SerializeField]
    private QuestMapUIView mapUIView;

    [SerializeField]
    private AreaAndMissionClearBonusEffectController clearBonusController;

    /// <summary>
    /// Starts as normal in OnAwake and is replaced when the personal notice response arrives.
    /// mapView receives whatever value it holds when OnStart runs.
    /// </summary>
    private SpecialAreaKind specialAreaKind;
    private QuestMapSceneCommand command;

    public class QuestMapOfferSceneParam : BaseParams
    {
        public DifficultyCode Difficulty { get; set; }
    }

    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        // Two completions are expected: the asset download and the quest area request. Only after
        // both is the scene marked ready to load.
        var asyncProcessObserver = new AsyncProcessObserver(2, () => SceneManager.IsReadyLoad = true);

        DownloadAssets(asyncProcessObserver.FinishAsyncProcess);

        isRightToReceiveBonus = QuestMapSceneCommand.IsPassedLoginDate;

        TutorialController.Instance.CheckStartedTapTutorial();
        // The login bonus is requested only if the flag is set, no area unlock is pending, no
        // tutorial has started, the tutorial gacha is not due, and the name step has been passed.
        if (isRightToReceiveBonus && !QuestMapEffectManager.Instance.IsAreaUnlocked && !TutorialController.Instance.IsStartedTutorial && !QuestMapSceneCommand.IsShouldPlayTutorialGacha && AccountTutorialUtil.IsPassedState(AccountTutorialUtil.TutorialState.SetName))
        {
            // The area request is chained after the bonus response. This path returns before
            // caching the offer parameter, so OnStart reads no value stored by this call.
            LoginBonusCommand.RequestLoginBonusResponse(() => RequestQuestArea(asyncProcessObserver.FinishAsyncProcess));
            return;
        }
        isRightToReceiveBonus = false;
        // The as cast stores null when args is missing or of another parameter type.
        ApplicationCache.Instance.Set(QuestMapSceneController.OfferSceneParamKey, args as QuestMapSceneController.QuestMapOfferSceneParam);
        RequestQuestArea(asyncProcessObserver.FinishAsyncProcess);
    }

    /// <summary>
    /// オファー画面を開くためのパラメータを作成
    /// </summary>
    /// <param name="difficulty"></param>
    /// <returns></returns>
    public static QuestMapOfferSceneParam CreateOfferParams(DifficultyCode difficulty)
    {
        return new QuestMapOfferSceneParam { Difficulty = difficulty };
    }

    /// <summary>
    /// 現在のエリアと難易度のクエストエリア情報を要求
    /// </summary>
    /// <param name="onsuccess"></param>
    private static void RequestQuestArea(Action onsuccess)
    {
        // The response argument is ignored. OnStart later reads the stored QuestAreaResponse
        // through ApiResponseHelper.
        QuestMapSceneCommand.RequestQuestArea(CurrentQuest.Instance.AreaId, CurrentQuest.Instance.Difficulty, _ => onsuccess());
    }

    protected override void OnAwake()
    {
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayQuestMap);
        specialAreaKind = SpecialAreaKind.normal;
    }

    protected override void OnStart()
    {
        // Depends on RequestQuestArea having completed during SceneLoadEvent.
        var response = ApiResponseHelper.GetResponseInstance<QuestAreaResponse>();
        var param = ApplicationCache.Instance.Get<QuestMapOfferSceneParam>(QuestMapSceneController.OfferSceneParamKey);
        // Removed straight away so a later entry into the scene does not reuse an old offer
        // request.
        ApplicationCache.Instance.Remove(QuestMapSceneController.OfferSceneParamKey);
        command = new QuestMapSceneCommand();

        // Fade-in waits for two callbacks, one from mapView.Init and one from mapUIView.Init.
        var asyncProcessObserver = new AsyncProcessObserver(2, () => SceneManager.IsReadyFadeIn = true);

        var borders = User.Instance.QuestStageBorders;
        mapView.Init(response, borders, mapUIView.BottomPopup, mask, clearBonusController, specialAreaKind, asyncProcessObserver.FinishAsyncProcess);

        mapUIView.Init(response, param, asyncProcessObserver.FinishAsyncProcess);

        RequestPersonNotice();
    }

    protected override void OnResumeModal()
    {
        // 背景再描画のためもう一度押しなおす
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayQuestMap);
        if (ApplicationCache.Instance.Contains(QuestMapSceneController.PresentCountCacheKey))
        {
            mapUIView.InitPresentBox(ApplicationCache.Instance.Get<int>(QuestMapSceneController.PresentCountCacheKey));
            ApplicationCache.Instance.Remove(QuestMapSceneController.PresentCountCacheKey);
        }
        // The callback runs after the next border focus. It ends the unlock effect only if that
        // effect is still playing.
        PlayNextBorder(() =>
        {
            if (mapView.UnlockEffect.IsPlayingEffect)
            {
                mapView.UnlockEffect.OnEndFadeBackFromClearLimit();
            }
        });
    }

    private void RequestPersonNotice()
    {
        QuestMapSceneCommand.RequestPersonNotice(noticeResponse =>
        {
            // The notice may arrive after the player has left the scene, so the UI is updated only
            // while the quest map is still current.
            if (SceneManager.CurrentSceneName == SceneName.QuestMap)
            {
                specialAreaKind = noticeResponse.special_event_icon;
                mapUIView.InitSpecialButton(specialAreaKind);
            }
        });
    }

    /// <summary>
    /// 舞台が始まり開放演出に入った時、最初の篇のチュートリアルを開始させる
    /// </summary>
    private void StartFirstAreaTutorial()
    {
        TutorialController.Instance.PermitTutorialScreenPhase(TutorialScreenPhase.quest_1_1);
        TutorialController.Instance.StartTutorial(TutorialScreenPhase.quest_1_1);
    }

    /// <summary>
    /// ミッション全クリア演出を再生
    /// </summary>
    /// <param name="callback"></param>
    private void PlayMissionAllClearEffect(Action callback)
    {
        clearBonusController.Play(AreaAndMissionClearBonusEffectController.ClearType.MissionAllClear, callback);
    }

    /// <summary>
    /// アナウンスを開く
    /// </summary>
    private void OpenAnnounce()
    {
        if (QuestMapSceneCommand.IsShowInfoPopup())
        {
            WebViewManager.Instance.OpenAnnounce();
        }
    }

    /// <summary>
    /// 新たなボーダーが追加されていたらそれを再生
    /// </summary>
    /// <param name="callback"></param>
    private void PlayNextBorder(Action callback)
    {
        mapView.FocusToNextBorder(callback);
    }

    /// <summary>
    ///  ダウンロード
    /// </summary>
    /// <param name="callback"></param>
    private static void DownloadAssets(Action callback)
    {
        // Uses the leader of the first party, so at least one party must exist.
        var descPartyCharacter = User.Instance.Parties[0].leader;

        // クエストマップはほとんど全てのプレイヤーが訪れるのでロードをBulkDownloadServiceやネットワークに移譲して並列化する
        var loadSequence = LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.Profile);
        {
            loadSequence.AddLoadItem(LoadItemHelper.GetPartyCharacterLoadItem(ResourceFormat.Bundle, descPartyCharacter));
            loadSequence.AddDownloadFiles(BulkDownloadService.GetQuestAreaFiles(CurrentQuest.Instance.AreaId));
        }
        loadSequence.OnDownloadCompleted = callback;
        loadSequence.ExecDownload();
    }

    /// <summary>
    /// 画面遷移しフェードイン開始した時や、篇解放演出やチュートリアル開始演出が終了したとき
    /// 保有している演出を再生させる
    /// 保有している演出：篇解放演出、ボーダー到達演出、5点ボーナスの獲得演出
    /// </summary>
    private void PlayEndFadeEffects()
    {
        // Returns early while an area unlock or tutorial is running. The method is called again
        // when those effects finish.
        if (QuestMapEffectManager.Instance.IsAreaUnlocked || TutorialController.Instance.IsStartedTutorial)
        {
            return;
        }
        // Order: tutorial routing, then the mission all-clear effect, then the next border, then
        // the login bonus direction or the announcement. If a tutorial redirects, nothing after it
        // runs.
        GoToNextTutorialScene(() => PlayMissionAllClearEffect(() => PlayNextBorder(() =>
         {
             if (isRightToReceiveBonus)
             {
                 var loginBonusResponse =
                     ApiResponseHelper.GetResponseInstance<LoginBonusGetResponse>();

                 var controller = LoginBonusController.Instance;

                 // The announcement opens only after the login bonus direction ends, so the two
                 // never overlap.
                 controller.StartDirection(loginBonusResponse,
                     OpenAnnounce);

                 return;
             }
             OpenAnnounce();
         })));
    }

    /// <summary>
    /// 次のチュートリアルへ
    /// </summary>
    /// <param name="OnEndedTutorial"></param>
    private void GoToNextTutorialScene(Action OnEndedTutorial)
    {
        TutorialController.Instance.AdjustTutorialPhase();
        if (QuestMapSceneCommand.IsShouldPlayTutorialGacha)
        {
            Action openGachaScene = () =>
            {
                TutorialController.Instance.PermitTutorialScreenPhase(TutorialScreenPhase.tutorial_gacha);
                var param = GachaSelectSceneController
                    .CreateParam(GachaSelectSceneController.Target.Character);

                SceneManager.GotoScene(SceneName.GachaSelect, param);
                CustomStackPopupManager.Instance.Close();
            };

            // The gacha scene is opened both by the popup's third argument and by its only OK
            // button.
            var popup = CustomStackPopupManager.Instance.OpenCommonPopup(_ => { }, _ => { }, openGachaScene);
            popup.Initialize(Localizer.Translate(DictionaryKeys.QuestPrior.GotoTutorialGacha)
                , new PopupButton(Localizer.Translate(DictionaryKeys.Common.Ok), openGachaScene));

            return;
        }

        var borders = Jalvezo.Common.User.Instance.QuestStageBorders;

        // 到達済みボーダーのうち一番大きいボーダーの取得、到達済みが無いならnull
        var maxUnAchieveBorder =
            borders.Where(b=>!b.Unachieved)
                .OrderByDescending(b => b.StageId)
                .FirstOrDefault();

        if (maxUnAchieveBorder == null)
        {
            OnEndedTutorial.Invoke();
            return;
        }

        // 到達済みボーダーのうち一番大きいボーダーのエリアIDに所属する最大クリアステージが
        // ボーダーのステージと同じならチュートリアルを判定
        var clearStageMax = User.Instance.QuestStatusService.GetClearedQuestStageIds(maxUnAchieveBorder.AreaId,
            maxUnAchieveBorder.Difficulty).Max();

        // A tutorial is considered only when the border's stage is the highest cleared stage in
        // its area and difficulty. For example, a border at area 1, stage 5 with cleared stages 1
        // to 5 gives 5 == 5, so key (1, 5) is checked.
        if (clearStageMax == maxUnAchieveBorder.StageId)
        {
            // エリアIDとステージIDをキーにしたチュートリアルの連鎖辞書を用意
            var stepActions = GetTutorialActions();

            if (stepActions.ContainsKey(Tuple.Create(maxUnAchieveBorder.AreaId, maxUnAchieveBorder.StageId)))
            {
                // An action returns true when it has scheduled a tutorial. OnEndedTutorial is then
                // skipped, so the rest of the effect chain does not run.
                if (stepActions[Tuple.Create(maxUnAchieveBorder.AreaId, maxUnAchieveBorder.StageId)]())
                {
                    return;
                }
            }
        }

        OnEndedTutorial.Invoke();
    }

    /// <summary>
    /// エリアとステージでの遷移を辞書にして返す
    /// </summary>
    /// <returns></returns>
    private Dictionary<Jackpot.Tuple<int, int>, Func<bool>> GetTutorialActions()
    {
        // Keys are (area ID, stage ID). A new dictionary is built on each call, so the lambdas
        // read tutorial state when they are invoked.
        return new Dictionary<Jackpot.Tuple<int, int>, Func<bool>>
        {
            // ３色チュートリアルへ
            {
                Tuple.Create(1, 5),
                () =>
                {
                    // Returns false once this phase has ended, so the caller continues with the
                    // normal effect chain.
                    if (TutorialController.Instance.IsEnded(TutorialScreenPhase.rarity3_job_master))
                    {
                        return false;
                    }

                    // チュートリアルを許可する
                    TutorialController.Instance.PermitTutorialScreenPhase(TutorialScreenPhase.rarity3_job_master);

                    // 開く画面に必要なパラメータを作成
                    var character = TutorialUserStatePhaseHelper.TutorialCharacter;
                    var job = character.jobs.Find(j => j.JobModel.job_m_id == TutorialUserStatePhaseHelper.TutorialCharaMaster.rarity3_job_m_id);

                    var param = PowerupSceneController.CreateParams(character, job, null);

                    // フェードアウトし終わった時に画面を開く
                    TimeManager.Instance.AddTrigger(() => SceneManager.OpenModalScene(SceneName.Powerup, param), () => !FadeManager.Instance.IsFade);

                    return true;
                }
            },
            // 初回進化チュートリアルへ
            {
                Tuple.Create(1, 10),
                () => {
                    
                    // Skips only if both phases have ended. If just one has ended, both are
                    // permitted again.
                    if (TutorialController.Instance.IsEnded(TutorialScreenPhase.rarity3_evolution) && TutorialController.Instance.IsEnded(TutorialScreenPhase.rarity4_job_master))
                    {
                        return false;
                    }
                    TutorialController.Instance.PermitTutorialScreenPhase(TutorialScreenPhase.rarity3_evolution, TutorialScreenPhase.rarity4_job_master);
                    // 開く画面に必要なパラメータを作成
                    int jobMasterId = TutorialUserStatePhaseHelper.TutorialCharaMaster.rarity4_job_m_id;

                    var param = JobTreeSceneController.CreateParams(TutorialUserStatePhaseHelper.TutorialCharacter.stack_id, 0, jobMasterId);
                    
                    TimeManager.Instance.AddTrigger(
                        () => {
                            SceneManager.GotoSceneWithMenuSet(SceneName.JobTree, param);
                        },() => !FadeManager.Instance.IsFade);

                    return true;
                }
            },
            // 進化チュートリアルへ
            {
                Tuple.Create(1, 15),
                () => {
                    // ４進化チュートリアルだけ終わっていたなら.....
                    if (TutorialController.Instance.IsEnded(TutorialScreenPhase.rarity4_evolution))
                    {
                        // If both rarity-4 evolution and rarity-5 completion have ended, nothing
                        // is shown. If only evolution has ended, the completion tutorial starts in
                        // place, with no scene change.
                        if (TutorialController.Instance.IsEnded(TutorialScreenPhase.rarity5_complete))
                        {
                            return false;
                        }
                        // ４進化チュートリアルを飛ばして５完成チュートリアルを再生
                        TutorialController.Instance.PermitTutorialScreenPhase(TutorialScreenPhase.rarity5_complete);
                        TutorialController.Instance.StartTutorial(TutorialScreenPhase.rarity5_complete);
                        return true;
                    } // それ以外なら....
                    TutorialController.Instance.PermitTutorialScreenPhase(TutorialScreenPhase.rarity4_evolution,TutorialScreenPhase.rarity5_complete);
                    // 開く画面に必要なパラメータを作成
                    int jobMasterId = TutorialUserStatePhaseHelper.TutorialCharaMaster.rarity5_job_m_id;

                    var param = JobTreeSceneController.CreateParams(TutorialUserStatePhaseHelper.TutorialCharacter.stack_id, 0, jobMasterId);

                    TimeManager.Instance.AddTrigger(
                        () => {
                            SceneManager.GotoSceneWithMenuSet(SceneName.JobTree, param);
                        }, () => !FadeManager.Instance.IsFade);

                    return true;
                }
            },
        };
    }

    /// <summary>
    /// 開放演出開始
    /// </summary>
    private void StartUnlockEvent()
    {
        mapView.StartUnlockEvent(() =>
        {
            // チュートリアルスタート
            StartFirstAreaTutorial();
            // Example: the unlock event in area 2 starts the three-colour tutorial, and
            // PlayEndFadeEffects runs when it ends. In any other area it runs immediately.
            if (CurrentQuest.Instance.AreaId == SecondAreaIdForTutorial)
            {
                // 初回篇クリア時
                TutorialController.Instance.StartTutorial(TutorialType.three_colors, PlayEndFadeEffects);
            }
            else
            {
                PlayEndFadeEffects();
            }
        });
    }

    protected override void OnEndFade()
    {
        // Players who have not yet passed the name step must enter a name first, and the header is
        // refreshed before the unlock event starts.
        if (AccountTutorialUtil.IsPassedState(AccountTutorialUtil.TutorialState.SetName))
        {
            StartUnlockEvent();
        }
        else
        {
            NameInputPopupController.Open(() =>
            {
                SceneManager.UpdateHeader();
                StartUnlockEvent();
            });
        }
    }

    protected override void OnEscape()
    {
        // Back input is ignored while the login bonus or an unlock effect is showing. Otherwise it
        // closes any open UI, and only when nothing is open does it ask about returning to the
        // title.
        if (LoginBonusController.Instance.IsOpened)
        {
            return;
        }

        // チュートリアルから戻ってきた時の再生途中の演出を殺さない為に判定
        if (mapView.UnlockEffect.IsPlayingEffect)
        {
            return;
        }

        // 開かれたUIがあるならそれを閉じる
        if (mapUIView.ClosedUI())
        {
            return;
        }

        // タイトルに戻る確認ダイアログを開く
        BackKeyManager.OpenTitleBackConfirm();
    }

}
