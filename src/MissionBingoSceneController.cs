/*
 * Runs the mission bingo scene. SceneLoadEvent fetches the card before loading and caches the
 * response. OnStart reads that cache under the same key to build the view model, command and view.
 * After the fade, the tutorial runs before any cleared-mission popup. The cached progress list
 * drives both achievement reporting and the clear popup.
 */
using System.Collections.Generic;
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Logger = Jackpot.Logger;

public class MissionBingoSceneController : BaseSceneController
{
    private static readonly string MissionGetCardResponseCacheKey = "MissionGetCardResponseChache";
    private const string ClearPrefabPath = "Default/Prefabs/UI/MissionBingo/MissionBingoClear";

    [SerializeField]
    private MissionBingoViewController viewController;

    private MissionBingoViewModel viewModel;
    private MissionBingoCommand command;

    public enum RewardType
    {
        CompleteReward, // コンプリートリワード
        BingoReward,    // ビンゴ獲得リワード
        NormalReward,   // 通常リワード
    }
    /// <summary>
    /// Starts empty, so the popup check finds nothing until OnStart replaces it with the cached
    /// list.
    /// </summary>
    private List<MissionProgress> progressList = new List<MissionProgress>();
    public static void SceneLoadEvent(BaseParams args)
    {
        ApiRequest.Call<MissionGetCardResponse>(null, response =>
        {
            var bingoResponse = new MissionGetCardResponse(response);
            Jackpot.ApplicationCache.Instance.Set<MissionGetCardResponse>(MissionGetCardResponseCacheKey, bingoResponse);

            // The scene is marked ready to load only after the response is cached, so OnStart can
            // read it.
            SceneManager.IsReadyLoad = true;
        });
    }

    protected override void OnAwake()
    {
        IsShowHeader = false;
        SceneManager.SwitchMissionBadge(false);
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayShop);
    }

    protected override void OnStart()
    {
        var responseCache = Jackpot.ApplicationCache.Instance.Get<MissionGetCardResponse>(MissionGetCardResponseCacheKey);
        progressList = responseCache.mission_progress_list;

        viewModel = new MissionBingoViewModel();
        command = new MissionBingoCommand(viewModel);

        viewController.Initialize(viewModel, command, responseCache);
        // Fade-in is allowed only after the view controller has been initialized with the cached
        // card.
        SceneManager.IsReadyFadeIn = true;
    }

    protected override void OnEndFade()
    {
        TutorialController.Instance.StartTutorial(TutorialType.challenge, () =>
        {
            CheckAndOpenMissionClearPopup();
        });
    }

    protected override void OnEscape()
    {
        // Escape is ignored while an effect plays, so back cannot interrupt the bingo direction.
        if (!viewController.IsPlayingEffect)
        {
            viewController.OnClickBack();
        }
    }

    /// <summary>
    /// クリアしたミッションがあったらポップアップを開く
    /// </summary>
    private void CheckAndOpenMissionClearPopup()
    {
        // With no cleared missions, neither achievements nor the popup are processed.
        if (progressList.Count == 0)
        {
            return;
        }

        // Achievements are reported before the popup opens, and only when the platform service is
        // signed in.
        AchievementUtil.UnlockAchievement(progressList);

        CustomStackPopupManager.Instance.Open(ClearPrefabPath, go =>
        {
            go.GetComponent<MissionBingoClearView>().Initialize(progressList);

            // ポップアップSE再生
            SoundManager.Instance.PostEvent(SoundEvents.Se.Bingo.ChallengeClearLetter);
        });
    }
}
