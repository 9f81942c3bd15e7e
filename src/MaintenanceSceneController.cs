/*
 * Shows the maintenance screen. The static SceneLoadEvent caches the incoming parameters and stops
 * the music, and the instance builds its command and view on awake. On start it closes the loading
 * view, takes the cached parameters out of the cache and shows their description. SceneLoadEvent
 * has to run before OnStart for a description to appear.
 */
using UnityEngine;

public class MaintenanceSceneController : BaseSceneController
{
    /// <summary>
    /// The key is the nested params type's full name, so SceneLoadEvent and OnStart read and write
    /// the same cache entry.
    /// </summary>
    private static readonly string maintenanceCacheKey = typeof(MaintenanceSceneParams).ToString();

    [SerializeField]
    private MaintenanceView view;

    private MaintenanceCommand command;

    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        // If args is not a MaintenanceSceneParams, the cast gives null and null is cached, which
        // OnStart's null check then skips.
        var sceneParams = args as MaintenanceSceneParams;
        Jackpot.ApplicationCache.Instance.Set(maintenanceCacheKey, sceneParams);
        SceneManager.IsReadyLoad = true;

        // 即BGMを消す
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.System.StopAllFadeOut);
    }

    public static MaintenanceSceneParams CreateParams(string description)
    {
        return new MaintenanceSceneParams(description);
    }

    private void Init()
    {
        command = new MaintenanceCommand();
        view.Init(command);

        // メンテモードBGM(メインメニューの音楽鳴らすだけ)
        TimeManager.Instance.Add(1f, () => SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.Common.PlayHome));
    }

    protected override void OnAwake()
    {
        Init();
    }

    protected override void OnStart()
    {
        // これ入れないとロード画面が残り続けます(所感)
        LoadingView.Instance.Close();

        var sceneParams = Jackpot.ApplicationCache.Instance.Get<MaintenanceSceneParams>(maintenanceCacheKey);
        // Removing right after reading means the parameters are used once; a later start finds
        // nothing and leaves the description untouched.
        Jackpot.ApplicationCache.Instance.Remove(maintenanceCacheKey);

        if (sceneParams != null)
        {
            view.SetDescription(sceneParams.Description);
        }

        SceneManager.IsReadyFadeIn = true;
    }

    /// <summary>
    /// パラメーター
    /// </summary>
    public class MaintenanceSceneParams : BaseSceneController.BaseParams
    {
        public string Description;

        public MaintenanceSceneParams(string description)
        {
            this.Description = description;
        }
    }
}
