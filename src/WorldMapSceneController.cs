/*
 * Runs the world map scene. A static load step caches the special area kind and waits on two async
 * tasks, a leader model download and a quest status request, before marking the scene ready to
 * load. On start the view is built from the quest status and the special button from the cached
 * kind, which is then removed. After the fade the area unlock effect starts, and back or escape
 * returns to the quest map unless that effect is playing.
 */
using Jackpot;
using Jalvezo.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapSceneController : BaseSceneController
{
    [SerializeField]
    private WorldMapView view;

    [SerializeField]
    private SpecialEventButtonView specialButton;

    [SerializeField]
    private UnityEngine.GameObject mask;

    [SerializeField]
    private UnityEngine.GameObject effectContainer;

    private UnlockAreaEffect unlockEffect;

    public static readonly string SpecialEventKindCacheKey = "SpecialEventKindCacheKey";

    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        // The count of 2 matches the two FinishAsyncProcess calls below; IsReadyLoad turns true
        // only after both report.
        var asyncProc = new AsyncProcessObserver(2, () =>
        {
            SceneManager.IsReadyLoad = true;
        });

        // キャッシュの保存
        var tuple = Jackpot.Tuple.Create((args as WorldMapSceneParams).SpecialAreaKind);
        // Stored for ViewInit, which reads it under the same key after the scene starts and then
        // removes it.
        ApplicationCache.Instance.Set(SpecialEventKindCacheKey, tuple);

        // リーダーのダウンロード
        DownloadLeaderModel(asyncProc.FinishAsyncProcess);

        // クエストステータスをキャッシュに登録(ワールドマップからキャッシュが無いと開始できないので、ロビーと同じようにロード中に処理する)
        ApiRequest.Call<Peldaria.QuestStatusResponse>(null, (_) =>
        {
            asyncProc.FinishAsyncProcess();
        });
    }

    public void OnBackButton()
    {
        SceneManager.GotoSceneWithMenuSetAsync(
            SceneName.QuestMap
        );
    }

    public void OnSpecialButtonClick()
    {
        SceneManager.GotoSceneWithMenuSet(
            SceneName.SpecialQuestMap
        );
    }

    private static void DownloadLeaderModel(Action callback)
    {
        var loadSequence = LoadSequence.Create(Daughters.LifeTimeEnum.Short, Daughters.CategoryEnum.Profile, true);
        loadSequence.AddLoadItem(LoadItemHelper.GetPartyCharacterLoadItem(ResourceFormat.Bundle,
                    User.Instance.Parties[0].leader,
                    null, true, -1, -1, null, null));
        loadSequence.OnDownloadCompleted = callback;
        loadSequence.ExecDownload();
    }

    protected override void OnAwake()
    {
        // Created in OnAwake, so the effect exists before OnEndFade and OnEscape use it.
        this.unlockEffect = new UnlockAreaEffect(this.view, this.mask, this.effectContainer);
    }

    protected override void OnStart()
    {
        var questStatus = ApiResponseHelper.GetResponseInstance<Peldaria.QuestStatusResponse>();

        ViewInit(questStatus);
    }

    private void ViewInit(Peldaria.QuestStatusResponse questStatus)
    {
        this.view.Init(questStatus, () =>
        {
            SceneManager.IsReadyFadeIn = true;
        });

        // 特別クエスト
        var tuple = ApplicationCache.Instance.Get<Jackpot.Tuple<Peldaria.SpecialAreaKind>>(SpecialEventKindCacheKey);
        specialButton.Init(tuple.Item1);

        // 用済みなので初期化
        ApplicationCache.Instance.Remove(SpecialEventKindCacheKey);
    }

    protected override void OnEndFade()
    {
        unlockEffect.StartUnlockEvent();
    }

    protected override void OnEscape()
    {
        if (this.unlockEffect.IsPlayingEffect)
        {
            return;
        }

        OnBackButton();
    }

    public class WorldMapSceneParams : BaseSceneController.BaseParams
    {
        public WorldMapSceneParams(Peldaria.SpecialAreaKind specialAreaKind)
        {
            this.SpecialAreaKind = specialAreaKind;
        }

        public Peldaria.SpecialAreaKind SpecialAreaKind { get; private set; }
    }
}
