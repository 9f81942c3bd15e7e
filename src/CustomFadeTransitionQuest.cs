/*
 * Shows a randomly picked tip and a loading indicator while the screen stays covered during a
 * quest scene change. At Start it fixes holdTime to three seconds, queues the tip view's assets on
 * a LoadSequence and sets isLoaded when that sequence finishes. Hold reveals the tips container
 * once isLoaded is true, and runs loadAction after holdTime when FadeManager allows it, then moves
 * to Wait. In Wait, the inherited WaitFadeIn schedules FadeIn, and both views are hidden once
 * FadeManager is ready to fade in.
 */
using Daughters;
using Peldaria;
using Jalvezo;
using Jalvezo.Common;
using Jalvezo.Utils;
using System;
using UnityEngine;

public class CustomFadeTransitionQuest : CustomFadeTransition
{
    private static readonly float TipsViewMinTime = 3f;

    [ObjectLabel("Tips表示コンテナ", typeof(GameObject))]
    [SerializeField]
    private GameObject tipsViewContainer;

    [SerializeField, ObjectLabel("Loading表示用オブジェクト", typeof(GameObject))]
    private GameObject loadingView;

    /// <summary>
    /// 読み込み情報の配置ができたらtrue
    /// Game開始直後の場合は時間がかかってしまうため、読み込み前に
    /// FadeOutが終わってしまう可能性がある。
    /// </summary>
    private bool isLoaded = false;

    protected override void OnStart()
    {
        // Replaces any holdTime given through SetFadeTime before Start, so the tips stay up at
        // least TipsViewMinTime seconds.
        this.holdTime = CustomFadeTransitionQuest.TipsViewMinTime;
        this.LoadTips();
        loadingView.SetActive(false);
    }

    protected override void FadeOut()
    {
        time += Time.deltaTime;
        fadeColor.a = time / fadeOutTime;

        // FadeOut never runs loadAction here; Hold does, so the tips can appear first.
        if (time >= fadeOutTime)
        {
            SceneBroadcastEndFadeOut();
            fadeColor.a = 1f;
            state = State.Hold;
            time = 0f;
        }

        UpdateFadeTexture();
    }

    protected override void Hold()
    {
        time += Time.deltaTime;
        // The container is only ever shown in Hold, never hidden; the GetActive check avoids
        // calling SetActive every frame.
        if (isLoaded && !NGUITools.GetActive(tipsViewContainer))
        {
            tipsViewContainer.SetActive(true);
        }

        if (time >= holdTime && FadeManager.Instance.IsReadyLoad)
        {
            if (loadAction != null)
            {
                loadAction();
                loadAction = null;
                IsLoadScene = true;
            }

            state = State.Wait;
            time = 0f;
        }

        // Runs every Hold frame, including before holdTime has passed.
        UpdateLoadingText();
    }

    protected override void WaitFadeIn()
    {
        UpdateLoadingText();
        // The base call schedules FadeIn once IsReadyFadeIn is true; the views are hidden in the
        // same frame.
        base.WaitFadeIn();

        if (FadeManager.Instance.IsReadyFadeIn)
        {
            tipsViewContainer.SetActive(false);
            loadingView.SetActive(false);
        }
    }

    private void LoadTips()
    {
        var sequence = LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.Quest, false);
        using (var connection = new LoadingMasterConnection())
        {
            var items = connection.GetAll();
            // Random.Range with int arguments excludes the upper bound, so index falls in 0 to
            // Length - 1.
            var index = UnityEngine.Random.Range(0, items.Length);
            var view = TipsView.Spawn();
            tipsViewContainer.AddChild(view.gameObject);
            // The result of the view's Initialize is queued as a load item, and
            // ExecDownloadAndLoad below processes it.
            sequence.AddLoadItem(view.Initialize(items[index]));
        }
        // The handler is attached before ExecDownloadAndLoad runs, so finishing during that call
        // still sets isLoaded.
        sequence.OnLoadFinished += () =>
        {
            this.isLoaded = true;
        };
        sequence.ExecDownloadAndLoad();
    }

    private void UpdateLoadingText()
    {
        // The loading view is shown only while neither LoadingView nor DownloadProgressView is
        // showing. SetActive is called only when the wanted state differs.
        bool canShow = !LoadingView.IsExistAndShow && !DownloadProgressView.IsExistAndShow;
        if (canShow != this.loadingView.activeSelf)
        {
            this.loadingView.SetActive(canShow);
        }
    }
}
