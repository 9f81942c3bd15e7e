/*
 * Shows the player's mission list as a modal scene. SceneLoadEvent fetches the list from the API,
 * caches it under MissionDetailListParamKey and only then lets the scene load. OnAwake publishes
 * Instance, which the view uses to reach Command. OnStart builds the view model and command, binds
 * them to the view, hands the cached list to the view, and unlocks achievements for missions
 * already rewarded.
 */
using UnityEngine;
using Jackpot;
using Jalvezo.Common;
using Peldaria;

public class MissionDetailSceneController : ModalSceneController
{
    [SerializeField] private MissionDetailView view;

    public static readonly string MissionDetailListParamKey = "MissionDetailListParam";

    public MissionDetailViewModel ViewModel { get; private set; }

    public MissionDetailCommand Command { get; private set; }

    public static MissionDetailSceneController Instance { get; private set; }

    public static void SceneLoadEvent(BaseParams args)
    {
        // The scene may load only after this callback runs, because it is what sets IsReadyLoad;
        // OnStart relies on the cache entry written just before that.
        ApiRequest.Call<MissionListResponse>(null, response =>
        {
            var data = new MissionListResponse(response);
            ApplicationCache.Instance.Set<MissionListResponse>(MissionDetailListParamKey, data);
            SceneManager.IsReadyLoad = true;
        },null, false);
    }

    protected override void OnAwake()
    {
        IsShowHeader = false;
        Instance = this;

    }

    protected override void OnStart()
    {
        // Command and the bindings must exist before view.Initialize, since Initialize calls back
        // through Instance.Command and the view only fills its tab lists when the bound
        // MissionList handler fires.
        ViewModel = new MissionDetailViewModel();
        Command = new MissionDetailCommand(ViewModel); 
        ViewModel.MissionList.Bind(view.OnUpdateMissionList);
        ViewModel.CurrentTabIndex.Bind(view.OnUpdateTabIndx);

        var cache = ApplicationCache.Instance.Get<MissionListResponse>(MissionDetailListParamKey);
        view.Initialize(cache.mission_progress_list);

        // Only missions whose status is rewarded are passed on for achievement unlocking.
        AchievementUtil.UnlockAchievement(cache.mission_progress_list.FindAll(p=>p.status == MissionProgressStatus.rewarded));
    }

    public class MissionDetailSceneParam : BaseParams
    {
    }
}
